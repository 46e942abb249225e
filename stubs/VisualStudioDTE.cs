// Stand-in for Visual Studio .NET 2003's automation object (ProgId "VisualStudio.DTE.7.1"), which
// is not on this machine: Mono's Interaction.CreateObject makes the class whose ProgId fits. It does
// the work on the files themselves: a solution's Project lines, and the Reference elements of a
// Visual Studio 2003 C# or VB project file. Members that the project does not call throw
// NotImplementedException.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;
using EnvDTE;
using VSLangProj;

[ProgId("VisualStudio.DTE.7.1")]
public class VisualStudioDTE : DTE
{
	private VisualStudioSolution solution = new VisualStudioSolution();

	/// <summary>
	/// Visual Studio closes its solution without saving when it quits.
	/// </summary>
	public void Quit()
	{
		// Visual Studio's Quit shuts down the IDE instance. Here it only drops the loaded
		// projects, so any reference edits not yet written by Close(true) are lost.
		solution.Close(false);
	}

	/// <summary>
	/// File.OpenFile opens an existing file in an editor, and fails for a missing one.
	/// </summary>
	public void ExecuteCommand(string CommandName, string CommandArgs = "")
	{
		// Visual Studio opens the file in an editor. This only checks that the file exists, after
		// trimming the quotes around the argument.
		if(CommandName != "File.OpenFile")
			throw new COMException("Command \"" + CommandName + "\" is not available.");
		if(File.Exists(CommandArgs.Trim('"')) == false)
			throw new FileNotFoundException("File not found", CommandArgs.Trim('"'));
	}

	public Solution Solution { get { return solution; } }
	public object GetObject(string Name) { throw new NotImplementedException(); }
	public Window OpenFile(string ViewKind, string FileName) { throw new NotImplementedException(); }
	public wizardResult LaunchWizard(string VSZFile, ref object[] ContextParams) { throw new NotImplementedException(); }
	public string SatelliteDllPath(string Path, string Name) { throw new NotImplementedException(); }
	public string Name { get { throw new NotImplementedException(); } }
	public string FileName { get { throw new NotImplementedException(); } }
	public string Version { get { throw new NotImplementedException(); } }
	public object CommandBars { get { throw new NotImplementedException(); } }
	public Windows Windows { get { throw new NotImplementedException(); } }
	public Events Events { get { throw new NotImplementedException(); } }
	public AddIns AddIns { get { throw new NotImplementedException(); } }
	public Window MainWindow { get { throw new NotImplementedException(); } }
	public Window ActiveWindow { get { throw new NotImplementedException(); } }
	public vsDisplay DisplayMode { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public Commands Commands { get { throw new NotImplementedException(); } }
	Properties EnvDTE.DTE.get_Properties(string Category, string Page) { throw new NotImplementedException(); }
	public SelectedItems SelectedItems { get { throw new NotImplementedException(); } }
	public string CommandLineArguments { get { throw new NotImplementedException(); } }
	bool EnvDTE.DTE.get_IsOpenFile(string ViewKind, string FileName) { throw new NotImplementedException(); }
	public DTE DTE { get { throw new NotImplementedException(); } }
	public int LocaleID { get { throw new NotImplementedException(); } }
	public WindowConfigurations WindowConfigurations { get { throw new NotImplementedException(); } }
	public Documents Documents { get { throw new NotImplementedException(); } }
	public Document ActiveDocument { get { throw new NotImplementedException(); } }
	public Globals Globals { get { throw new NotImplementedException(); } }
	public StatusBar StatusBar { get { throw new NotImplementedException(); } }
	public string FullName { get { throw new NotImplementedException(); } }
	public bool UserControl { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public ObjectExtenders ObjectExtenders { get { throw new NotImplementedException(); } }
	public Find Find { get { throw new NotImplementedException(); } }
	public vsIDEMode Mode { get { throw new NotImplementedException(); } }
	public ItemOperations ItemOperations { get { throw new NotImplementedException(); } }
	public UndoContext UndoContext { get { throw new NotImplementedException(); } }
	public Macros Macros { get { throw new NotImplementedException(); } }
	public object ActiveSolutionProjects { get { throw new NotImplementedException(); } }
	public DTE MacrosIDE { get { throw new NotImplementedException(); } }
	public string RegistryRoot { get { throw new NotImplementedException(); } }
	public DTE Application { get { throw new NotImplementedException(); } }
	public ContextAttributes ContextAttributes { get { throw new NotImplementedException(); } }
	public SourceControl SourceControl { get { throw new NotImplementedException(); } }
	public bool SuppressUI { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public Debugger Debugger { get { throw new NotImplementedException(); } }
	public string Edition { get { throw new NotImplementedException(); } }
}

public class VisualStudioSolution : Solution
{
	// Project("{type guid}") = "Name", "relative\path.csproj", "{project guid}"
	private static readonly Regex projectLine = new Regex("^Project\\(\"([^\"]*)\"\\)\\s*=\\s*\"([^\"]*)\"\\s*,\\s*\"([^\"]*)\"");
	private ArrayList projects = new ArrayList();

	public void Open(string FileName)
	{
		Close(false);
		string folder = Path.GetDirectoryName(Path.GetFullPath(FileName));
		foreach(string line in File.ReadAllLines(FileName))
		{
			Match match = projectLine.Match(line);
			if(match.Success)
				projects.Add(new VisualStudioProject(match.Groups[1].Value.ToUpper(), match.Groups[2].Value,
					Path.Combine(folder, match.Groups[3].Value.Replace('\\', Path.DirectorySeparatorChar))));
		}
	}

	public void Close(bool SaveFirst)
	{
		// Only project files whose references changed are written. Unlike Visual Studio's Close
		// with SaveFirst true, the .sln file itself is never saved.
		if(SaveFirst)
			foreach(VisualStudioProject project in projects)
				project.Save();
		projects.Clear();
	}

	public Projects Projects { get { return new VisualStudioProjects(projects); } }

	public IEnumerator GetEnumerator()
	{
		return projects.GetEnumerator();
	}
	public Project Item(object index) { throw new NotImplementedException(); }
	public void SaveAs(string FileName) { throw new NotImplementedException(); }
	public Project AddFromTemplate(string FileName, string Destination, string ProjectName, bool Exclusive) { throw new NotImplementedException(); }
	public Project AddFromFile(string FileName, bool Exclusive) { throw new NotImplementedException(); }
	public void Remove(Project proj) { throw new NotImplementedException(); }
	public void Create(string Destination, string Name) { throw new NotImplementedException(); }
	public ProjectItem FindProjectItem(string FileName) { throw new NotImplementedException(); }
	public string ProjectItemsTemplatePath(string ProjectKind) { throw new NotImplementedException(); }
	public DTE DTE { get { throw new NotImplementedException(); } }
	public DTE Parent { get { throw new NotImplementedException(); } }
	public int Count { get { throw new NotImplementedException(); } }
	public string FileName { get { throw new NotImplementedException(); } }
	public Properties Properties { get { throw new NotImplementedException(); } }
	public bool IsDirty { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	string EnvDTE._Solution.get_TemplatePath(string ProjectType) { throw new NotImplementedException(); }
	public string FullName { get { throw new NotImplementedException(); } }
	public bool Saved { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public Globals Globals { get { throw new NotImplementedException(); } }
	public AddIns AddIns { get { throw new NotImplementedException(); } }
	object EnvDTE._Solution.get_Extender(string ExtenderName) { throw new NotImplementedException(); }
	public object ExtenderNames { get { throw new NotImplementedException(); } }
	public string ExtenderCATID { get { throw new NotImplementedException(); } }
	public bool IsOpen { get { throw new NotImplementedException(); } }
	public SolutionBuild SolutionBuild { get { throw new NotImplementedException(); } }
}

public class VisualStudioProjects : Projects
{
	private ArrayList projects;

	public VisualStudioProjects(ArrayList projects)
	{
		this.projects = projects;
	}

	public IEnumerator GetEnumerator()
	{
		return projects.GetEnumerator();
	}
	public Project Item(object index) { throw new NotImplementedException(); }
	public DTE Parent { get { throw new NotImplementedException(); } }
	public int Count { get { throw new NotImplementedException(); } }
	public DTE DTE { get { throw new NotImplementedException(); } }
	public Properties Properties { get { throw new NotImplementedException(); } }
	public string Kind { get { throw new NotImplementedException(); } }
}

public class VisualStudioProject : Project
{
	private const string csharpProject = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
	private const string vbProject = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
	private string kind;
	private string name;
	private string path;
	private VisualStudioVSProject vsProject;

	public VisualStudioProject(string kind, string name, string path)
	{
		this.kind = kind;
		this.name = name;
		this.path = path;
	}

	public string Kind { get { return kind; } }

	public string Name { get { return name; } set { throw new NotImplementedException(); } }

	/// <summary>
	/// A C# or VB project's object is its VSProject; the project file is read on first use.
	/// </summary>
	public object Object
	{
		get
		{
			// Visual Studio reads the project when the solution opens. This getter instead loads
			// the project file on first use, so a missing or malformed file throws here rather
			// than from Open.
			if(vsProject == null && (kind == csharpProject || kind == vbProject))
				vsProject = new VisualStudioVSProject(this, path);
			return vsProject;
		}
	}

	internal void Save()
	{
		if(vsProject != null)
			vsProject.Save();
	}
	public void SaveAs(string NewFileName) { throw new NotImplementedException(); }
	public void Save(string FileName) { throw new NotImplementedException(); }
	public void Delete() { throw new NotImplementedException(); }
	public string FileName { get { throw new NotImplementedException(); } }
	public bool IsDirty { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public Projects Collection { get { throw new NotImplementedException(); } }
	public DTE DTE { get { throw new NotImplementedException(); } }
	public ProjectItems ProjectItems { get { throw new NotImplementedException(); } }
	public Properties Properties { get { throw new NotImplementedException(); } }
	public string UniqueName { get { throw new NotImplementedException(); } }
	object EnvDTE.Project.get_Extender(string ExtenderName) { throw new NotImplementedException(); }
	public object ExtenderNames { get { throw new NotImplementedException(); } }
	public string ExtenderCATID { get { throw new NotImplementedException(); } }
	public string FullName { get { throw new NotImplementedException(); } }
	public bool Saved { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public ConfigurationManager ConfigurationManager { get { throw new NotImplementedException(); } }
	public Globals Globals { get { throw new NotImplementedException(); } }
	public ProjectItem ParentProjectItem { get { throw new NotImplementedException(); } }
	public CodeModel CodeModel { get { throw new NotImplementedException(); } }
}

public class VisualStudioVSProject : VSProject
{
	private Project project;
	private string path;
	private XmlDocument document = new XmlDocument();
	internal bool changed;

	public VisualStudioVSProject(Project project, string path)
	{
		this.project = project;
		this.path = path;
		document.Load(path);
	}

	public Project Project { get { return project; } }

	/// <summary>
	/// The Reference elements under the project's Build element.
	/// </summary>
	public References References
	{
		get { return new VisualStudioReferences(this, (XmlElement) document.SelectSingleNode("/VisualStudioProject/*/Build/References")); }
	}

	internal void Save()
	{
		if(changed)
			document.Save(path);
		changed = false;
	}
	public ProjectItem CreateWebReferencesFolder() { throw new NotImplementedException(); }
	public ProjectItem AddWebReference(string bstrUrl) { throw new NotImplementedException(); }
	public void Refresh() { throw new NotImplementedException(); }
	public void CopyProject(string bstrDestFolder, string bstrDestUNCPath, prjCopyProjectOption copyProjectOption, string bstrUsername, string bstrPassword) { throw new NotImplementedException(); }
	public void Exec(prjExecCommand command, int bSuppressUI, object varIn, out object pVarOut) { throw new NotImplementedException(); }
	public void GenerateKeyPairFiles(string strPublicPrivateFile, string strPublicOnlyFile) { throw new NotImplementedException(); }
	public string GetUniqueFilename(object pDispatch, string bstrRoot, string bstrDesiredExt) { throw new NotImplementedException(); }
	public BuildManager BuildManager { get { throw new NotImplementedException(); } }
	public DTE DTE { get { throw new NotImplementedException(); } }
	public ProjectItem WebReferencesFolder { get { throw new NotImplementedException(); } }
	public string TemplatePath { get { throw new NotImplementedException(); } }
	public bool WorkOffline { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public Imports Imports { get { throw new NotImplementedException(); } }
	public VSProjectEvents Events { get { throw new NotImplementedException(); } }
}

public class VisualStudioReferences : References
{
	private VisualStudioVSProject vsProject;
	private XmlElement references;

	public VisualStudioReferences(VisualStudioVSProject vsProject, XmlElement references)
	{
		this.vsProject = vsProject;
		this.references = references;
	}

	public IEnumerator GetEnumerator()
	{
		ArrayList items = new ArrayList();
		foreach(XmlElement reference in references.SelectNodes("Reference"))
			items.Add(new VisualStudioReference(vsProject, reference));
		return items.GetEnumerator();
	}

	/// <summary>
	/// Adds the assembly at bstrPath by its assembly name, with its full path as the hint path.
	/// </summary>
	public Reference Add(string bstrPath)
	{
		// AssemblyName.GetAssemblyName throws for a file that is not a .NET assembly. So unlike
		// Visual Studio's Add, which also accepts a COM component's path, this one takes only
		// managed assemblies.
		string assemblyName = AssemblyName.GetAssemblyName(bstrPath).Name;
		XmlElement reference = references.OwnerDocument.CreateElement("Reference");
		reference.SetAttribute("Name", assemblyName);
		reference.SetAttribute("AssemblyName", assemblyName);
		reference.SetAttribute("HintPath", bstrPath);
		references.AppendChild(reference);
		// The new element exists only in memory. The file on disk changes only when the solution
		// is closed with SaveFirst true.
		vsProject.changed = true;
		return new VisualStudioReference(vsProject, reference);
	}
	public Reference Item(object index) { throw new NotImplementedException(); }
	public Reference Find(string bstrIdentity) { throw new NotImplementedException(); }
	public Reference AddActiveX(string bstrTypeLibGuid, int lMajorVer, int lMinorVer, int lLocaleId, string bstrWrapperTool) { throw new NotImplementedException(); }
	public Reference AddProject(Project pProject) { throw new NotImplementedException(); }
	public DTE DTE { get { throw new NotImplementedException(); } }
	public object Parent { get { throw new NotImplementedException(); } }
	public Project ContainingProject { get { throw new NotImplementedException(); } }
	public int Count { get { throw new NotImplementedException(); } }
}

public class VisualStudioReference : Reference
{
	private VisualStudioVSProject vsProject;
	private XmlElement reference;

	public VisualStudioReference(VisualStudioVSProject vsProject, XmlElement reference)
	{
		this.vsProject = vsProject;
		this.reference = reference;
	}

	public string Name { get { return reference.GetAttribute("Name"); } }

	public void Remove()
	{
		reference.ParentNode.RemoveChild(reference);
		// As with Add, the project file on disk keeps this reference until Close(true) writes it
		// out.
		vsProject.changed = true;
	}
	public DTE DTE { get { throw new NotImplementedException(); } }
	public References Collection { get { throw new NotImplementedException(); } }
	public Project ContainingProject { get { throw new NotImplementedException(); } }
	public prjReferenceType Type { get { throw new NotImplementedException(); } }
	public string Identity { get { throw new NotImplementedException(); } }
	public string Path { get { throw new NotImplementedException(); } }
	public string Description { get { throw new NotImplementedException(); } }
	public string Culture { get { throw new NotImplementedException(); } }
	public int MajorVersion { get { throw new NotImplementedException(); } }
	public int MinorVersion { get { throw new NotImplementedException(); } }
	public int RevisionNumber { get { throw new NotImplementedException(); } }
	public int BuildNumber { get { throw new NotImplementedException(); } }
	public bool StrongName { get { throw new NotImplementedException(); } }
	public Project SourceProject { get { throw new NotImplementedException(); } }
	public bool CopyLocal { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	object VSLangProj.Reference.get_Extender(string ExtenderName) { throw new NotImplementedException(); }
	public object ExtenderNames { get { throw new NotImplementedException(); } }
	public string ExtenderCATID { get { throw new NotImplementedException(); } }
	public string PublicKeyToken { get { throw new NotImplementedException(); } }
	public string Version { get { throw new NotImplementedException(); } }
}
