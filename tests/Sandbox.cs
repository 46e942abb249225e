// Test helpers: temporary folders that the shell-folder settings, the registry and the package's
// trace point at; versions, Visual Studio and assemblies made on the fly; the program's own
// private parts reached by reflection; dialogs answered while they are shown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public class Sandbox : IDisposable
{
    public const string Guid1 = "{3A4F3D08-90B9-4130-B9AE-3F039609593C}";
    public const string Guid2 = "{D40E64A9-DAC5-4FBC-A451-EE83E9BC7DE1}";
    public const string Hive = @"Software\Microsoft\VisualStudio\7.1\";
    public readonly string Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    public readonly Dictionary<string, Guid> Classes = new Dictionary<string, Guid>();

    static Sandbox()
    {
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
    }

    public Sandbox()
    {
        Environment.SetEnvironmentVariable("CommonProgramFiles", Dir("Common Files"));
        Environment.SetEnvironmentVariable("Programs", Dir("Programs"));
        Environment.SetEnvironmentVariable("CommonPrograms", Dir("CommonPrograms"));
        Environment.SetEnvironmentVariable("REGTRACE", Path.Combine(Root, "trace.txt"));
    }

    public string Version1 { get { return Path.Combine(Root, "Common Files", "Data Dynamics", "ActiveReports for .NET"); } }
    public string Version2 { get { return Path.Combine(Root, "Common Files", "Data Dynamics", "ActiveReports for .NET 2.0"); } }
    public string Trace { get { return File.Exists(Path.Combine(Root, "trace.txt")) ? File.ReadAllText(Path.Combine(Root, "trace.txt")) : ""; } }

    public string Dir(params string[] parts)
    {
        string path = Path.Combine(Root, Path.Combine(parts));
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>The files that RegisterDesigner uses: the package and COM-visible assemblies.</summary>
    public void InstallVersion1()
    {
        Package(Version1);
        foreach(string name in new[] { "ActiveReports.dll", "ActiveReports.Design.dll", @"Wizards/HVS2003.dll", "ActiveReports.Wizards.Addin.dll" })
            ComAssembly(Path.Combine(Version1, name));
    }

    public void InstallVersion2()
    {
        Package(Version2);
        foreach(string name in new[] { "ActiveReports.dll", "ActiveReports.Design2.dll", "ActiveReports.Wizards.Addin.dll" })
            ComAssembly(Path.Combine(Version2, name));
    }

    private static void Package(string folder)
    {
        Directory.CreateDirectory(folder);
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libregtrace.so"), Path.Combine(folder, "ARVSPackage.dll"));
    }

    /// <summary>An assembly named as its file, with one public COM-visible class that has a Guid.</summary>
    public void ComAssembly(string path)
    {
        string name = Path.GetFileNameWithoutExtension(path);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, Path.GetDirectoryName(path));
        TypeBuilder type = assembly.DefineDynamicModule(name, Path.GetFileName(path)).DefineType(name + ".Component", TypeAttributes.Public);
        Classes[Path.GetFileName(path)] = Guid.NewGuid();
        type.SetCustomAttribute(new CustomAttributeBuilder(typeof(GuidAttribute).GetConstructor(new[] { typeof(string) }), new object[] { Classes[Path.GetFileName(path)].ToString() }));
        type.SetCustomAttribute(new CustomAttributeBuilder(typeof(ComVisibleAttribute).GetConstructor(new[] { typeof(bool) }), new object[] { true }));
        type.DefineDefaultConstructor(MethodAttributes.Public);
        type.CreateType();
        assembly.Save(Path.GetFileName(path));
    }

    public static RegistryKey ClassKey(Guid guid)
    {
        return Registry.ClassesRoot.OpenSubKey(@"CLSID\" + guid.ToString("B").ToUpper() + @"\InprocServer32");
    }

    /// <summary>
    /// The IDE's InstallDir with the four project-item folders beside it, and the keys that each
    /// version's package writes when it registers itself.
    /// </summary>
    public string InstallVisualStudio(string hive)
    {
        string ide = Dir(hive.Replace('\\', '_'), "Common7", "IDE") + "/";
        foreach(string items in ProjectItemFolders)
            Directory.CreateDirectory(ide + "../../" + items);
        SetValue(Registry.LocalMachine, hive, "InstallDir", ide);
        SetValue(Registry.LocalMachine, hive + @"Packages\" + Guid1, "", "");
        SetValue(Registry.LocalMachine, hive + @"Editors\{9F77F63B-FF9B-4F11-8611-E2162E6F990A}", "Package", Guid1);
        SetValue(Registry.LocalMachine, hive + @"Packages\" + Guid2, "", "");
        SetValue(Registry.LocalMachine, hive + @"Editors\{CBD7950C-9C33-4f64-92AD-A882E0C735D8}", "Package", Guid2);
        return ide;
    }

    /// <summary>Mono saves a changed key that is left open when it is finalized, after the sandbox is gone.</summary>
    public static void SetValue(RegistryKey hive, string key, string name, string value)
    {
        using(RegistryKey opened = hive.CreateSubKey(key))
            opened.SetValue(name, value);
    }

    public static readonly string[] ProjectItemFolders = {
        "VB7/VBProjectItems/Local Project Items", "VB7/VBProjectItems/Web Project Items",
        "VC#/CSharpProjectItems/LocalProjectItems", "VC#/CSharpProjectItems/WebProjectItems" };

    public static T Field<T>(object owner, string name)
    {
        for(Type type = owner.GetType(); ; type = type.BaseType)
            if(type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance) != null)
                return (T) type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    public static object Call(object owner, string name, params object[] arguments)
    {
        try
        {
            Type type = owner as Type ?? owner.GetType();
            return type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Invoke(owner is Type ? null : owner, arguments);
        }
        catch(TargetInvocationException ex)
        {
            throw ex.InnerException;
        }
    }

    public static string[] Texts(TreeNodeCollection nodes)
    {
        List<string> texts = new List<string>();
        foreach(TreeNode node in nodes)
            texts.Add(node.Text);
        return texts.ToArray();
    }

    /// <summary>Runs answer on the first shown form of type T, from the loop of a modal dialog.</summary>
    public static void WhenShown<T>(Action<T> answer) where T : Form
    {
        EventHandler idle = null;
        idle = delegate
        {
            foreach(Form form in Application.OpenForms)
                if(form is T && form.Visible)
                {
                    Application.Idle -= idle;
                    answer((T) form);
                    return;
                }
        };
        Application.Idle += idle;
    }

    public void Dispose()
    {
        DeleteTree(Registry.LocalMachine, Hive);
        DeleteTree(Registry.LocalMachine, Hive.Replace("7.1", "7.1Exp"));
        DeleteTree(Registry.LocalMachine, "Software");
        DeleteTree(Registry.CurrentUser, @"Software\Data Dynamics");
        foreach(string name in Registry.ClassesRoot.GetSubKeyNames())
            DeleteTree(Registry.ClassesRoot, name);
        Directory.Delete(Root, true);
    }

    /// <summary>
    /// Leaves first, each by the name that it was opened with (a trailing backslash makes another
    /// name): Mono keeps a cached handle for every name, which would later write to a deleted folder.
    /// </summary>
    private static void DeleteTree(RegistryKey parent, string name)
    {
        using(RegistryKey key = parent.OpenSubKey(name, true))
        {
            if(key == null)
                return;
            foreach(string subKey in key.GetSubKeyNames())
                DeleteTree(key, subKey);
        }
        parent.DeleteSubKey(name);
    }
}
