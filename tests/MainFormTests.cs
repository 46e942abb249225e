/*
 * Checks what the main form shows right after construction, built from files, start-menu shortcuts
 * and registry values placed in the sandbox, and checks its menu commands. Each version has a tree
 * node, filled with what was found or a "not installed" placeholder. Each version also has a
 * switch button that is enabled only when something was found. The Options test shows the
 * registered-version label being recomputed against the experimental hive after the dialog closes.
 * The About and Exit tests click menu items found by reflection.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DataDynamics.ActiveReports;
using Microsoft.Win32;
using Xunit;

public class MainFormTests : IDisposable
{
    private Sandbox sandbox = new Sandbox();

    public void Dispose()
    {
        sandbox.Dispose();
    }

    private static TreeNode Node(MainForm form, string field)
    {
        return Sandbox.Field<TreeNode>(form, field);
    }

    [Fact]
    public void StartShowsTheInstalledVersionsAssembliesAndTheOtherAsNotInstalled()
    {
        // Empty files are enough, since the tree lists files by name only.
        File.WriteAllText(Path.Combine(sandbox.Dir(sandbox.Version2), "ActiveReports.dll"), "");
        // A file in a subfolder shows up as a folder node that holds it, as the assertions below
        // check.
        File.WriteAllText(Path.Combine(sandbox.Dir(sandbox.Version2, "Wizards"), "HVS2003.dll"), "");

        using(MainForm form = new MainForm())
        {
            // Checked without Show: the tree is already filled when the constructor returns.
            TreeNode version2 = Node(form, "treeNodeAr2");
            Assert.Equal(new[] { "Assemblies" }, Sandbox.Texts(version2.Nodes));
            Assert.Equal(new[] { "ActiveReports.dll", "Wizards" }, Sandbox.Texts(version2.Nodes[0].Nodes));
            Assert.Equal(new[] { "HVS2003.dll" }, Sandbox.Texts(version2.Nodes[0].Nodes[1].Nodes));
            Assert.True(Sandbox.Field<Button>(form, "btnSwitchAR2").Enabled);

            // Nothing of version 1 is in the sandbox, so its node holds one placeholder and its
            // switch button is disabled.
            Assert.Equal(new[] { "Is not installed" }, Sandbox.Texts(Node(form, "treeNodeAr1").Nodes));
            Assert.False(Sandbox.Field<Button>(form, "btnswitch").Enabled);
        }
    }

    [Fact]
    public void AVersionWithOnlyStartMenuItemsOrRegistryKeysIsInstalled()
    {
        // Version 1 has only a start-menu shortcut and no files, yet it still counts as installed.
        File.WriteAllText(Path.Combine(sandbox.Dir("Programs", "Data Dynamics", "ActiveReports for .NET"), "Designer.lnk"), "");
        // Version 2 has only registry values under the current user, one default value and one
        // named value.
        Sandbox.SetValue(Registry.CurrentUser, @"Software\Data Dynamics\ActiveReports.Net 2.0", "", "default data");
        Sandbox.SetValue(Registry.CurrentUser, @"Software\Data Dynamics\ActiveReports.Net 2.0", "Serial", "named data");

        using(MainForm form = new MainForm())
        {
            TreeNode version1 = Node(form, "treeNodeAr1");
            Assert.Equal(new[] { "Menu Items" }, Sandbox.Texts(version1.Nodes));
            Assert.Equal(new[] { "Designer.lnk" }, Sandbox.Texts(version1.Nodes[0].Nodes));
            Assert.True(Sandbox.Field<Button>(form, "btnswitch").Enabled);

            TreeNode version2 = Node(form, "treeNodeAr2");
            Assert.Equal(new[] { "Registry" }, Sandbox.Texts(version2.Nodes));
            TreeNode currentUser = version2.Nodes[0].Nodes[0];
            Assert.Equal(new[] { "Current User" }, Sandbox.Texts(version2.Nodes[0].Nodes));
            // The empty value name is listed as (Default), and each value node holds its data as a
            // single child.
            Assert.Equal(new[] { "(Default)", "Serial" }, Sandbox.Texts(currentUser.Nodes));
            Assert.Equal(new[] { "default data" }, Sandbox.Texts(currentUser.Nodes[0].Nodes));
            Assert.Equal(new[] { "named data" }, Sandbox.Texts(currentUser.Nodes[1].Nodes));
            Assert.True(Sandbox.Field<Button>(form, "btnSwitchAR2").Enabled);
        }
    }

    [Fact]
    public void OptionsSwitchesTheCheckToTheExperimentalHive()
    {
        sandbox.InstallVersion2();
        // Visual Studio is set up only under the 7.1Exp hive, so a check of the normal hive finds
        // nothing.
        string ide = sandbox.InstallVisualStudio(Sandbox.Hive.Replace("7.1", "7.1Exp"));
        // Every project-item folder's vsdir names the version 2 GUID, which the form reads as the
        // registered version.
        foreach(string items in Sandbox.ProjectItemFolders)
            File.WriteAllText(ide + "../../" + items + "/ActiveReports.vsdir", "New Report.rpx|" + Sandbox.Guid2 + "|Report\r\n");

        using(MainForm form = new MainForm())
        {
            Label label = Sandbox.Field<Label>(form, "lblInstalled");
            // At start the form checks the normal hive, where nothing is set up, so the label
            // stays empty.
            Assert.Equal("", label.Text);

            // Sets ExpSuffix and presses OK, after which the label must be recomputed against the
            // 7.1Exp hive.
            Sandbox.WhenShown<Options>(options =>
            {
                options.ExpSuffix = true;
                Sandbox.Field<Button>(options, "btnOK").PerformClick();
            });
            Sandbox.Field<MenuItem>(form, "miOptions").PerformClick();

            Assert.Equal("ActiveReports for .NET 2.0 is currently registered to Visual Studio.", label.Text);
        }
    }

    [Fact]
    public void HelpAboutOpensAndCloses()
    {
        using(MainForm form = new MainForm())
        {
            // Set inside the callback; PerformClick returns only after the About dialog closes, so
            // this stays false if it never showed.
            bool shown = false;
            Sandbox.WhenShown<About>(about =>
            {
                shown = true;
                Sandbox.Field<Button>(about, "btnOK").PerformClick();
            });
            Sandbox.Field<MenuItem>(form, "miAbout").PerformClick();
            Assert.True(shown);
        }
    }

    [Fact]
    public void FileExitClosesTheWindow()
    {
        // No using block: Exit itself must dispose the form, which IsDisposed checks.
        MainForm form = new MainForm();
        form.Show();
        Sandbox.Field<MenuItem>(form, "miExit").PerformClick();
        Assert.True(form.IsDisposed);
    }
}
