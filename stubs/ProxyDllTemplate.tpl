// Stand-in for the proxy template that the CAD host installs beside its executable: each call prints its name and the three filled-in values.
using System;
namespace Autodesk.SubassemblyComposer.CivilRuntime
{
	public class %SubassemblyClassName_Proxy%
	{
		private static void Print(string call)
		{
			Console.WriteLine(call + " %SubassemblyClassName_Proxy% %XamlFileName_Proxy% %Version_Proxy%");
		}

		public void Draw() { Print("Draw"); }

		public void GetLogicalNames() { Print("GetLogicalNames"); }

		public void GetInputParameters() { Print("GetInputParameters"); }

		public void GetOutputParameters() { Print("GetOutputParameters"); }
	}
}
