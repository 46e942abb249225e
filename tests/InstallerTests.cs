/*
 * Drives the installer class directly, without any form. One test runs Install and then Commit
 * with the same state table and checks that a strong-named assembly in the version 2 folder lands
 * in a Mono global assembly cache redirected into the sandbox. The others check GUID rewriting in
 * a .vsdir file and COM registration and unregistration of a generated assembly.
 */
using System;
using System.Collections;
using System.IO;
using ARInstallExt;
using Microsoft.Win32;
using Xunit;

public class InstallerTests : IDisposable
{
    private Sandbox sandbox = new Sandbox();
    private ARInstaller installer = new ARInstaller();

    public void Dispose()
    {
        // The variable is process-wide, so it is cleared here before the sandbox folder it points
        // at is deleted.
        Environment.SetEnvironmentVariable("MONO_GAC_PREFIX", null);
        sandbox.Dispose();
    }

    [Fact]
    public void CommitPutsVersion2AssembliesIntoTheGlobalAssemblyCache()
    {
        // A GAC entry needs a strong-named assembly, so the xunit.assert assembly is copied in to
        // serve as a version 2 assembly.
        string strongNamed = typeof(Assert).Assembly.Location;
        File.Copy(strongNamed, Path.Combine(sandbox.Dir(sandbox.Version2), Path.GetFileName(strongNamed)));
        Environment.SetEnvironmentVariable("MONO_GAC_PREFIX", sandbox.Dir("gac"));

        Hashtable state = new Hashtable();
        installer.Install(state);
        installer.Commit(state);

        // Mono's cache layout puts each assembly under lib/mono/gac/<assembly name> below the
        // prefix.
        Assert.True(Directory.Exists(Path.Combine(sandbox.Root, "gac", "lib", "mono", "gac", "xunit.assert")));
    }

    [Fact]
    public void ModifyVSDIRReplacesTheGuidOnEveryLineAndPassesOverAMissingFile()
    {
        string vsdir = Path.Combine(sandbox.Dir("items"), "ActiveReports.vsdir");
        File.WriteAllText(vsdir, "New Report.rpx|" + Sandbox.Guid1 + "|Report\r\nOther.rpx|" + Sandbox.Guid1 + "|Other\r\n");
        installer.ModifyVSDIR(vsdir, Sandbox.Guid1, Sandbox.Guid2);
        Assert.Equal("New Report.rpx|" + Sandbox.Guid2 + "|Report\r\nOther.rpx|" + Sandbox.Guid2 + "|Other\r\n", File.ReadAllText(vsdir));

        string missing = Path.Combine(sandbox.Root, "missing.vsdir");
        // A missing file is passed over without an exception and is not created.
        installer.ModifyVSDIR(missing, Sandbox.Guid1, Sandbox.Guid2);
        Assert.False(File.Exists(missing));
    }

    [Fact]
    public void RegisterAssemblyWritesTheComClassAndUnregisterAssemblyRemovesIt()
    {
        string assembly = Path.Combine(sandbox.Root, "ActiveReports.Design2.dll");
        sandbox.ComAssembly(assembly);
        installer.RegisterAssembly(assembly);
        using(RegistryKey server = Sandbox.ClassKey(sandbox.Classes["ActiveReports.Design2.dll"]))
            Assert.EndsWith("ActiveReports.Design2.dll", (string) server.GetValue("CodeBase"));

        string notAnAssembly = Path.Combine(sandbox.Root, "notes.dll");
        File.WriteAllText(notAnAssembly, "not an assembly");
        // Registering a file that is not an assembly must not throw, or the test fails here.
        installer.RegisterAssembly(notAnAssembly);

        installer.UnregisterAssembly(assembly);
        // Unregistering removes the InprocServer32 key, so OpenSubKey returns null.
        Assert.Null(Sandbox.ClassKey(sandbox.Classes["ActiveReports.Design2.dll"]));
    }
}
