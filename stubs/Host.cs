// Stand-in for the CAD host program: Host.exe <subassembly dll> <class name> <call>... creates the class and makes each call in turn.
using System;
using System.Reflection;

static class Host
{
	static void Main(string[] args)
	{
		Type type = Assembly.LoadFrom(args[0]).GetType(args[1], true);
		Object subassembly = Activator.CreateInstance(type);
		for (int i = 2; i < args.Length; i++)
			type.GetMethod(args[i]).Invoke(subassembly, null);
	}
}
