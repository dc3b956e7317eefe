/*
 * Each test copies the host, the template and the subassembly dll into its own temporary folder,
 * runs the host under mono with a list of method names, and checks what it prints and which files
 * appear. The constructor sets up that folder, and Dispose deletes it along with everything built
 * inside.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class Tests : IDisposable
{
	/// <summary>
	/// Text each call prints after its own name; the expected output is the name followed by this
	/// text, once per call.
	/// </summary>
	private const string Values = " Overlay_With_Widening_Lane 49370c54cb5d4b5eaccf33812d46b575 13.3.854.0\n";

	// the host's folder, holding the subassembly's folder
	private readonly string _hostFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

	private string SubassemblyFolder => Path.Combine(_hostFolder, "subassembly");

	private string Template => Path.Combine(_hostFolder, "ProxyDllTemplate.tpl");

	public Tests()
	{
		// Creating the subassembly folder also creates the host folder above it, which the two
		// copies into the host folder need.
		Directory.CreateDirectory(SubassemblyFolder);
		Copy("Host.exe", _hostFolder);
		Copy("ProxyDllTemplate.tpl", _hostFolder);
		Copy("Overlay_With_Widening_Lane.dll", SubassemblyFolder);
	}

	public void Dispose() => Directory.Delete(_hostFolder, true);

	private static void Copy(string file, string folder) => File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(folder, file));

	private Process Run(string calls)
	{
		var process = Process.Start(new ProcessStartInfo("mono", $"{_hostFolder}/Host.exe {SubassemblyFolder}/Overlay_With_Widening_Lane.dll Subassembly.Overlay_With_Widening_Lane {calls}")
			{ UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
		process.WaitForExit();
		return process;
	}

	[Fact]
	public void HandsEachCallOnToTheBuiltProxy()
	{
		Assert.Equal("Draw" + Values + "GetLogicalNames" + Values + "GetInputParameters" + Values + "GetOutputParameters" + Values,
			Run("Draw GetLogicalNames GetInputParameters GetOutputParameters").StandardOutput.ReadToEnd());
		Assert.True(File.Exists(Path.Combine(SubassemblyFolder, "49370c54cb5d4b5eaccf33812d46b575_Proxy.dll")));
	}

	[Fact]
	public void RebuildsTheProxyOnlyWhenTheTemplateIsNewer()
	{
		Run("Draw");
		// Marks the template so that a proxy built from it prints "rebuilt"; the first run has
		// already built the proxy.
		File.WriteAllText(Template, File.ReadAllText(Template).Replace("%Version_Proxy%", "%Version_Proxy% rebuilt"));
		File.SetLastWriteTime(Template, DateTime.Now.AddHours(-1));
		Assert.DoesNotContain("rebuilt", Run("Draw").StandardOutput.ReadToEnd());
		// A template dated after the built proxy makes the host rebuild the proxy.
		File.SetLastWriteTime(Template, DateTime.Now.AddHours(1));
		Assert.Contains("rebuilt", Run("Draw").StandardOutput.ReadToEnd());
	}

	[Fact]
	public void ReportsATemplateThatDoesNotCompile()
	{
		File.WriteAllText(Template, "not C#");
		var process = Run("Draw");
		Assert.NotEqual(0, process.ExitCode);
		Assert.Contains("Failed to compile assembly from source!", process.StandardError.ReadToEnd());
	}

	[Fact]
	public void LoadsTheBuiltProxyWhenTheTemplateIsMissing()
	{
		Run("Draw");
		// The proxy built by the first run stays in the subassembly folder.
		File.Delete(Template);
		Assert.Equal("Draw" + Values, Run("Draw").StandardOutput.ReadToEnd());
	}
}
