/*
 * Exercises the reference-changing dialog through its private handlers and fields, which the
 * Sandbox helpers reach by reflection. Each test gets a fresh Sandbox, and Dispose removes its
 * temporary folders and registry keys. The first test builds C#, VB and C++ project files under
 * one solution and starts the dialog from the main form's convert button. It then checks that only
 * the C# and VB projects get version 2 references, while the C++ file stays byte for byte the
 * same. The second test checks which dropped files the dialog accepts and when its Remove menu
 * item is enabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DataDynamics.ActiveReports;
using Xunit;

public class ChangeReferencesTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts from its own empty folders
    /// and registry keys.
    /// </summary>
    private Sandbox sandbox = new Sandbox();

    public void Dispose()
    {
        sandbox.Dispose();
    }

    /// <summary>
    /// Writes a minimal project whose root child element is named by element. It holds a System
    /// reference with a relative hint path and two version 1 references with absolute hint paths
    /// under sandbox.Version1. For example, ("Cs", "Cs.csproj", "CSHARP") writes and returns
    /// Root/solution/Cs/Cs.csproj.
    /// </summary>
    private string Project(string folder, string file, string element)
    {
        string references = "";
        foreach(string name in new[] { "ActiveReports", "ActiveReports.Design" })
            references += "<Reference Name=\"" + name + "\" AssemblyName=\"" + name + "\" HintPath=\"" + Path.Combine(sandbox.Version1, name + ".dll") + "\"/>";
        // sandbox.Dir creates the folder first, so WriteAllText never meets a missing directory.
        File.WriteAllText(Path.Combine(sandbox.Dir("solution", folder), file), "<VisualStudioProject><" + element + " ProjectType=\"Local\"><Build><References>"
            + "<Reference Name=\"System\" AssemblyName=\"System\" HintPath=\"System.dll\"/>" + references + "</References></Build></" + element + "></VisualStudioProject>");
        return Path.Combine(sandbox.Root, "solution", folder, file);
    }

    /// <summary>
    /// Maps each Reference element's Name to its HintPath; Dictionary.Add throws on a repeated
    /// name, so a project that ends up with a duplicate reference fails here.
    /// </summary>
    private static Dictionary<string, string> References(string project)
    {
        XmlDocument document = new XmlDocument();
        document.Load(project);
        Dictionary<string, string> references = new Dictionary<string, string>();
        foreach(XmlElement reference in document.SelectNodes("//Reference"))
            references.Add(reference.GetAttribute("Name"), reference.GetAttribute("HintPath"));
        return references;
    }

    /// <summary>
    /// Calls the private drop handler directly with a null sender and a FileDrop data object, as if
    /// the files had been dragged in.
    /// </summary>
    private static void Drop(ChangeReferences dialog, params string[] files)
    {
        Sandbox.Call(dialog, "listViewSolutions_DragDrop", null, new DragEventArgs(new DataObject(DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None));
    }

    [Fact]
    public void ChangeReferencesMovesCSharpAndVBProjectsToVersion2()
    {
        sandbox.InstallVersion1();
        sandbox.InstallVersion2();
        string csharp = Project("Cs", "Cs.csproj", "CSHARP");
        string vb = Project("Vb", "Vb.vbproj", "VisualBasic");
        // The C++ project gets the same XML and the same version 1 references, so the final
        // comparison shows it is left alone in spite of them.
        string cpp = Project("Cpp", "Cpp.vcproj", "VisualStudioProject");
        // Kept so the file can be compared byte for byte after the conversion.
        string cppBefore = File.ReadAllText(cpp);
        string solution = Path.Combine(sandbox.Root, "solution", "All.sln");
        File.WriteAllText(solution, "Microsoft Visual Studio Solution File, Format Version 8.00\r\n"
            + "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"Cs\", \"Cs\\Cs.csproj\", \"{11111111-0000-0000-0000-000000000000}\"\r\nEndProject\r\n"
            + "Project(\"{F184B08F-C81C-45F6-A57F-5ABD9991F28F}\") = \"Vb\", \"Vb\\Vb.vbproj\", \"{22222222-0000-0000-0000-000000000000}\"\r\nEndProject\r\n"
            + "Project(\"{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}\") = \"Cpp\", \"Cpp\\Cpp.vcproj\", \"{33333333-0000-0000-0000-000000000000}\"\r\nEndProject\r\n");

        using(MainForm form = new MainForm())
        {
            form.Show();
            // Registered before the click, because the convert button shows the dialog modally;
            // the answer runs from the dialog's own idle loop, drops the solution, picks version 2
            // and presses OK.
            Sandbox.WhenShown<ChangeReferences>(dialog =>
            {
                Drop(dialog, solution);
                Sandbox.Field<RadioButton>(dialog, "rbAR20").Checked = true;
                Sandbox.Field<Button>(dialog, "bnOK").PerformClick();
            });
            // Returns only after the modal dialog has closed, so the project files are already
            // rewritten when the assertions below run.
            Sandbox.Field<Button>(form, "btnConvertProject").PerformClick();
        }

        foreach(string project in new[] { csharp, vb })
        {
            Dictionary<string, string> references = References(project);
            // The designer reference comes back renamed with a 2 suffix, the core reference keeps
            // its name, and System stays first.
            Assert.Equal(new[] { "System", "ActiveReports", "ActiveReports.Design2" }, references.Keys);
            Assert.Equal("System.dll", references["System"]);
            // GetFullPath on both sides makes differing separators or relative parts compare
            // equal.
            Assert.Equal(Path.GetFullPath(Path.Combine(sandbox.Version2, "ActiveReports.dll")), Path.GetFullPath(references["ActiveReports"]));
            Assert.Equal(Path.GetFullPath(Path.Combine(sandbox.Version2, "ActiveReports.Design2.dll")), Path.GetFullPath(references["ActiveReports.Design2"]));
        }
        Assert.Equal(cppBefore, File.ReadAllText(cpp));
    }

    [Fact]
    public void TheDialogTakesOnlySolutionsAndGreysOutRemoveOnEmptySpace()
    {
        // The dialog is made on its own, with no main form around it.
        using(ChangeReferences dialog = new ChangeReferences())
        {
            dialog.Show();
            // The effect starts at Copy, so the handler must actively set it to None for a file
            // that is not a solution.
            DragEventArgs enter = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { "notes.txt" }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
            Sandbox.Call(dialog, "listViewSolutions_DragEnter", null, enter);
            Assert.Equal(DragDropEffects.None, enter.Effect);

            // Of the two dropped names only the .sln one is kept; neither has to exist on disk.
            Drop(dialog, "notes.txt", "All.sln");
            Assert.Equal(new[] { "All.sln" }, dialog.Solutions);

            ListView list = Sandbox.Field<ListView>(dialog, "listViewSolutions");
            MenuItem remove = Sandbox.Field<MenuItem>(dialog, "miRemoveSolution");
            // A right click near the bottom edge, below the single item, lands on empty space and
            // must disable Remove.
            Sandbox.Call(dialog, "listViewSolutions_MouseDown", list, new MouseEventArgs(MouseButtons.Right, 1, 5, list.Height - 5, 0));
            Assert.False(remove.Enabled);
            // Two pixels inside the item's bounds, so the hit test finds the item and Remove is
            // enabled.
            Sandbox.Call(dialog, "listViewSolutions_MouseDown", list, new MouseEventArgs(MouseButtons.Right, 1, list.Items[0].Bounds.X + 2, list.Items[0].Bounds.Y + 2, 0));
            Assert.True(remove.Enabled);
        }
    }
}
