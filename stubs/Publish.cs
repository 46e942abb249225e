// Stand-in for System.EnterpriseServices.Internal.Publish's GacInstall and GacRemove, which Mono
// does not implement. It hands the work to Mono's gacutil, into the cache under MONO_GAC_PREFIX when
// that is set; like the original it reports a failure and does not throw.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

public class Publish
{
	public void GacInstall(string AssemblyPath)
	{
		Gacutil("-i \"" + AssemblyPath + "\"");
	}

	public void GacRemove(string AssemblyPath)
	{
		try
		{
			Gacutil("-u " + AssemblyName.GetAssemblyName(AssemblyPath).Name);
		}
		catch(Exception ex)
		{
			Console.Error.WriteLine(ex.Message);
		}
	}

	private static void Gacutil(string arguments)
	{
		string prefix = Environment.GetEnvironmentVariable("MONO_GAC_PREFIX");
		if(string.IsNullOrEmpty(prefix) == false)
			arguments += " -root \"" + Path.Combine(prefix, "lib") + "\"";
		try
		{
			ProcessStartInfo start = new ProcessStartInfo("gacutil", arguments);
			start.UseShellExecute = false;
			Process gacutil = Process.Start(start);
			gacutil.WaitForExit();
			if(gacutil.ExitCode != 0)
				Console.Error.WriteLine("gacutil " + arguments + " failed");
		}
		catch(Exception ex)
		{
			Console.Error.WriteLine(ex.Message);
		}
	}
}
