/*
 * Checks switching the registered version. The constructor sets up Visual Studio under the normal
 * hive with both versions' package keys. Each test installs version folders whose package file is
 * a tracing library, and every entry point called on it adds its name as a line to trace.txt, so
 * Trace shows the order of register and unregister calls. The tests click the switch buttons or
 * the tree's context menu, then check the trace, the COM class keys, the vsdir files and the
 * status label. The last test calls RegSvr on a missing file and on a library without the entry
 * points.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DataDynamics.ActiveReports;
using Microsoft.Win32;
using Xunit;

public class SwitchTests : IDisposable
{
    private Sandbox sandbox = new Sandbox();
    /// <summary>
    /// The IDE folder, ending in a slash; the project-item folders lie two levels above it.
    /// </summary>
    private string ide;

    public SwitchTests()
    {
        ide = sandbox.InstallVisualStudio(Sandbox.Hive);
    }

    public void Dispose()
    {
        sandbox.Dispose();
    }

    private void AssertVsdirNames(string guid)
    {
        foreach(string items in Sandbox.ProjectItemFolders)
        {
            // Each of the four project-item folders must have a vsdir naming the GUID and a New
            // Report.rpx template.
            Assert.Contains(guid, File.ReadAllText(ide + "../../" + items + "/ActiveReports.vsdir"));
            Assert.True(File.Exists(ide + "../../" + items + "/New Report.rpx"));
        }
    }

    [Fact]
    public void SwitchToVersion2RegistersItsPackageAssembliesAndTemplates()
    {
        sandbox.InstallVersion2();
        // Only the second folder gets an existing two-line vsdir naming Guid1, and the switch must
        // rewrite both lines in place.
        string vsdir = ide + "../../" + Sandbox.ProjectItemFolders[1] + "/ActiveReports.vsdir";
        File.WriteAllText(vsdir, "New Report.rpx|" + Sandbox.Guid1 + "|Report\r\nOther.rpx|" + Sandbox.Guid1 + "|Other\r\n");
        using(MainForm form = new MainForm())
        {
            form.Show();
            Sandbox.Field<Button>(form, "btnSwitchAR2").PerformClick();

            // A single register call: nothing was registered before, so nothing is unregistered.
            Assert.Equal("DllRegisterServer\n", sandbox.Trace);
            using(RegistryKey server = Sandbox.ClassKey(sandbox.Classes["ActiveReports.Design2.dll"]))
                Assert.EndsWith(@"ActiveReports for .NET 2.0\ActiveReports.Design2.dll", (string) server.GetValue("CodeBase"));
            AssertVsdirNames(Sandbox.Guid2);
            Assert.Equal("New Report.rpx|" + Sandbox.Guid2 + "|Report\r\nOther.rpx|" + Sandbox.Guid2 + "|Other\r\n", File.ReadAllText(vsdir));
            Assert.Equal("ActiveReports for .NET 2.0 is currently registered to Visual Studio.", Sandbox.Field<Label>(form, "lblInstalled").Text);
        }
    }

    /// <summary>Both versions installed, version 2.0 registered by its button, and its trace cleared.</summary>
    private MainForm SwitchedToVersion2()
    {
        sandbox.InstallVersion1();
        sandbox.InstallVersion2();
        MainForm form = new MainForm();
        form.Show();
        Sandbox.Field<Button>(form, "btnSwitchAR2").PerformClick();
        // Deleting the file makes Trace return empty, so later assertions see only the calls made
        // after this point.
        File.Delete(Path.Combine(sandbox.Root, "trace.txt"));
        return form;
    }

    [Fact]
    public void SwitchBackToVersion1UnregistersVersion2First()
    {
        using(MainForm form = SwitchedToVersion2())
        {
            // btnswitch is version 1's switch button.
            Sandbox.Field<Button>(form, "btnswitch").PerformClick();

            // Version 2's package is unregistered before version 1's package is registered.
            Assert.Equal("DllUnregisterServer\nDllRegisterServer\n", sandbox.Trace);
            Assert.Null(Sandbox.ClassKey(sandbox.Classes["ActiveReports.Design2.dll"]));
            AssertVsdirNames(Sandbox.Guid1);
            Assert.Equal("ActiveReports for .NET 1.0 is currently registered to Visual Studio.", Sandbox.Field<Label>(form, "lblInstalled").Text);
        }
    }

    [Fact]
    public void TreeMenuUnregistersAndRegistersTheDesignerOfTheClickedVersion()
    {
        using(MainForm form = SwitchedToVersion2())
        {
            TreeView tree = Sandbox.Field<TreeView>(form, "installedTree");

            // Unregistering from version 2's node leaves exactly one call in the trace.
            RightClick(tree, Sandbox.Field<TreeNode>(form, "treeNodeAr2"), Sandbox.Field<MenuItem>(form, "miUnregisterDesigner"));
            Assert.Equal("DllUnregisterServer\n", sandbox.Trace);
            Assert.Null(Sandbox.ClassKey(sandbox.Classes["ActiveReports.Design2.dll"]));

            // Registering from version 1's node rewrites the vsdir files to Guid1 and writes its
            // designer's class key.
            RightClick(tree, Sandbox.Field<TreeNode>(form, "treeNodeAr1"), Sandbox.Field<MenuItem>(form, "miRegisterDesigner"));
            AssertVsdirNames(Sandbox.Guid1);
            Assert.NotNull(Sandbox.ClassKey(sandbox.Classes["ActiveReports.Design.dll"]));
        }
    }

    /// <summary>
    /// Mono's context menu runs a loop of its own until it closes; from another thread, once the
    /// menu is shown, the item is clicked and the menu closed within that loop.
    /// </summary>
    private static void RightClick(TreeView tree, TreeNode node, MenuItem item)
    {
        // The item's parent is the context menu that the tree opens on a right click.
        ContextMenu menu = (ContextMenu) item.Parent;
        // A worker thread checks the menu's Wnd field on the UI thread every 50 ms until the popup
        // is visible. It then queues Hide and the click with BeginInvoke, so both run inside the
        // menu's own loop.
        ThreadPool.QueueUserWorkItem(delegate
        {
            try
            {
                while((bool) tree.Invoke((Func<bool>) delegate { Control popup = Sandbox.Field<Control>(menu, "Wnd"); return popup == null || !popup.Visible; }))
                    Thread.Sleep(50);
                tree.BeginInvoke((MethodInvoker) delegate
                {
                    Sandbox.Call(menu, "Hide");
                    item.PerformClick();
                });
            }
            catch(Exception)
            {
                // The window closed without showing the menu: the test has failed already.
            }
        });
        // Sends the right click straight to OnMouseDown two pixels inside the node; this blocks in
        // the menu loop until the worker closes the menu.
        Sandbox.Call(tree, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0));
        // The right click must select the node as well as open the menu.
        Assert.Same(node, tree.SelectedNode);
    }

    [Fact]
    public void RegSvrThrowsForAMissingFileAndAMissingEntryPoint()
    {
        // RegSvr is not public, so it is looked up by name; Call passes a null target when it is
        // given a Type, which invokes the static method.
        Type regSvr = typeof(MainForm).Assembly.GetType("DataDynamics.RegSvr");
        string missing = Path.Combine(sandbox.Root, "missing.dll");
        Assert.Equal("File not found " + missing,
            Assert.Throws<ApplicationException>(() => Sandbox.Call(regSvr, "Register", missing)).Message);

        // A native library in the test folder that exports neither entry point.
        string noEntryPoint = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libKernel32.so");
        Assert.Equal("Function not found DllRegisterServer",
            Assert.Throws<ApplicationException>(() => Sandbox.Call(regSvr, "Register", noEntryPoint)).Message);
        Assert.Equal("Function not found DllUnregisterServer",
            Assert.Throws<ApplicationException>(() => Sandbox.Call(regSvr, "Unregister", noEntryPoint)).Message);
    }
}
