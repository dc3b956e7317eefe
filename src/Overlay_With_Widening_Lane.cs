using System;
using System.Windows.Forms;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using System.IO;
using System.Reflection;
namespace Subassembly
{
	class Overlay_With_Widening_Lane
	{
		private static Object _subassemblyProxy = null;

		private static MethodInfo _DrawMethod = null;

		private static MethodInfo _GetLogicalNamesMethod = null;

		private static MethodInfo _GetInputParametersMethod = null;

		private static MethodInfo _GetOutputParametersMethod = null;


		static Overlay_With_Widening_Lane()
		{
			// find proxy dll path
			string thisFileFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string subassemblyProxyDllPath = Path.Combine(thisFileFolder, "49370c54cb5d4b5eaccf33812d46b575_Proxy.dll");

			// proxy dll template path
			string executableFolder = Path.GetDirectoryName(Application.ExecutablePath);
			string proxyDllTemplateFile = Path.Combine(executableFolder, "ProxyDllTemplate.tpl");

			bool needRebuildDll = false;
			if (!File.Exists(subassemblyProxyDllPath))
			{
				needRebuildDll = true;
			}
			else if (File.Exists(proxyDllTemplateFile))
			{
				DateTime lastWriteTime_subassemblyProxyDllPath = File.GetLastWriteTime(subassemblyProxyDllPath);
				DateTime lastWriteTime_proxyDllTemplateFile = File.GetLastWriteTime(proxyDllTemplateFile);
				// The proxy is rebuilt only when it is strictly older than the template; equal
				// write times keep the existing proxy.
				if (lastWriteTime_subassemblyProxyDllPath < lastWriteTime_proxyDllTemplateFile)
					needRebuildDll = true;
			}
			else
			{
				// unable to find dll template, do nothing
			}

			if (needRebuildDll)
			{
				// read codes
				string strCodes = File.ReadAllText(proxyDllTemplateFile);
				// The three placeholders are replaced literally; any placeholder spelled
				// differently in the template stays in the source as written.
				strCodes = strCodes.Replace("%SubassemblyClassName_Proxy%", "Overlay_With_Widening_Lane");
				strCodes = strCodes.Replace("%XamlFileName_Proxy%", "49370c54cb5d4b5eaccf33812d46b575");
				strCodes = strCodes.Replace("%Version_Proxy%", "13.3.854.0");

				// assemblies referenced
				string[] assemblies = { "System.Windows.Forms.dll", "Microsoft.CSharp.dll", "System.dll" };

				// remove dll file
				if (File.Exists(subassemblyProxyDllPath))
					File.Delete(subassemblyProxyDllPath);

				// build dll
				CompileCodes(strCodes, assemblies, subassemblyProxyDllPath);
			}

			// init methods
			InitializeMethods(subassemblyProxyDllPath);
		}


		// init methods
		private static void InitializeMethods(string dllFile)
		{
			// A load or lookup failure is thrown on, so it escapes the static constructor as a
			// compile failure does.
			try
			{
				// load dll
				Assembly assembly = Assembly.LoadFrom(dllFile);
				// The type is looked up in a fixed namespace, so the template must declare the
				// class there.
				var subassemblyProxy = assembly.GetType("Autodesk.SubassemblyComposer.CivilRuntime.Overlay_With_Widening_Lane", true);

				// look up methods
				_DrawMethod = subassemblyProxy.GetMethod("Draw");

				_GetLogicalNamesMethod = subassemblyProxy.GetMethod("GetLogicalNames");

				_GetInputParametersMethod = subassemblyProxy.GetMethod("GetInputParameters");

				_GetOutputParametersMethod = subassemblyProxy.GetMethod("GetOutputParameters");

				// create proxy object
				_subassemblyProxy = Activator.CreateInstance(subassemblyProxy);
			}
			catch (System.Exception)
			{
				throw;
			}
		}


		// compile codes to dll
		private static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
		{
			// The compiled assembly is kept on disk at outputDLLPath, which the freshness check
			// depends on next time; passing true adds debug information.
			var cp = new CompilerParameters(assembliesReferenced, outputDLLPath, true);
			cp.GenerateExecutable = false;
			using (var cSharpCodeProvider = new CSharpCodeProvider())
			{
				CompilerResults cr = cSharpCodeProvider.CompileAssemblyFromSource(cp, sourceCodes);
				if (cr.Errors.HasErrors)
				{
					// A compile failure escapes the static constructor, so every later use of this
					// type throws TypeInitializationException.
					string errors = "";
					foreach (CompilerError error in cr.Errors)
						errors += Environment.NewLine + error;
					throw new ApplicationException("Failed to compile assembly from source!" + errors);
				}
			}
		}


		/// <summary>
		/// The return value of each invoked method is discarded, and each call throws if
		/// initialization did not complete.
		/// </summary>
		public void Draw()
		{
			_DrawMethod.Invoke(_subassemblyProxy, null);
		}

		public void GetLogicalNames()
		{
			_GetLogicalNamesMethod.Invoke(_subassemblyProxy, null);
		}

		public void GetOutputParameters()
		{
			_GetOutputParametersMethod.Invoke(_subassemblyProxy, null);
		}

		public void GetInputParameters()
		{
			_GetInputParametersMethod.Invoke(_subassemblyProxy, null);
		}
	}
}
