/*
 * Inspects how two versions of a report designer are installed, switches which one is registered
 * with Visual Studio 7.1, and rewrites assembly references in chosen solutions. The constructor
 * scans the common program files folder, the Start menu folders and two registry hives, shows what
 * it finds in a tree, and sets per-version "installed" flags and assembly name lists.
 * CheckRegisteredPackage reads the IDE hive chosen by expSuffix to set the "designer registered"
 * flags and the status label. RegisterDesigner and UnregisterDesigner change the registration and
 * then call CheckRegisteredPackage again. ChangeProjectReferences passes the startup name lists to
 * a DTE automation instance that is kept in dte until Dispose.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using VSLangProj;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using DataDynamics.Globalization;

namespace DataDynamics.ActiveReports
{
    /// <summary>
    /// One form holds all the state. The flags set in the constructor and in CheckRegisteredPackage
    /// decide which buttons are enabled and which cleanup steps RegisterDesigner runs.
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
        #region Private Vars

        /// <summary>
        /// Created on first use by UpdateSolutionProjectReferences71, shared by every solution
        /// processed afterwards, and shut down in Dispose.
        /// </summary>
        private EnvDTE.DTE dte;
        /// <summary>
        /// When true, every IDE registry lookup and .vsdir path uses visualStudioKeyExp instead of
        /// visualStudioKey. It starts false and is changed only by the Options dialog.
        /// </summary>
        private bool expSuffix = false;
        /// <summary>
        /// Built once in the constructor from the InstallDir value of the hive that is current at
        /// that moment.
        /// </summary>
        private string devenvPath;
        /// <summary>
        /// Top-level node for version 1. miRegisterDesigner_Click compares the selected node
        /// against this reference to choose the version.
        /// </summary>
        private System.Windows.Forms.TreeNode treeNodeAr1;
        private System.Windows.Forms.TreeNode treeNodeAr2;

        /// <summary>
        /// These three flags are set once in the constructor. A version counts as installed when
        /// any one of them is true.
        /// </summary>
        private bool arnet1StartMenuInstalled = false;
        private bool arnet1RegInstalled = false;
        private bool arnet1CommonFilesInstalled = false;
        /// <summary>
        /// Filled in the constructor from the version 1 common assembly folder and used as the
        /// target list when projects are converted to version 1.
        /// </summary>
        private System.Collections.Specialized.StringCollection assembliesNamesArnet1 = null;
        private System.Collections.Specialized.StringCollection assembliesFullNamesArnet1 = null;
        /// <summary>
        /// True when the version 1 package key exists in the current hive. CheckRegisteredPackage
        /// recomputes it, and RegisterDesigner reads it to decide whether version 1 must be
        /// unregistered before version 2 is registered.
        /// </summary>
        private bool ar1DesignerRegistered = false;
        /// <summary>
        /// Result of CheckVSDIR for the version 1 package guid, recomputed together with
        /// ar1DesignerRegistered.
        /// </summary>
        private bool ar1VSDirIsSet = false;

        /// <summary>
        /// Version 2 counterparts of the flags above, set and used in the same way.
        /// </summary>
        private bool arnet2StartMenuInstalled = false;
        private bool arnet2RegInstalled = false;
        private bool arnet2CommonFilesInstalled = false;
        private System.Collections.Specialized.StringCollection assembliesNamesArnet2 = null;
        private System.Collections.Specialized.StringCollection assembliesFullNamesArnet2 = null;
        private bool ar2DesignerRegistered = false;
        private bool ar2VSDirIsSet = false;

        /// <summary>
        /// Base folder for both the assembly scan and every registration path. The constructor sets
        /// it before any scan.
        /// </summary>
        private string commonProgramFiles;
        private string commonProgramsFolder;
        private string programsFolder;

        /// <summary>
        /// CheckRegisteredPackage resets it to empty on each run.
        /// </summary>
        private string installedPackageProductName;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem miExit;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem miAbout;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ContextMenu treeMenu;
        private System.Windows.Forms.MenuItem miRegisterDesigner;
        private System.Windows.Forms.MenuItem miUnregisterDesigner;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem miChangeProjectReferences;
        private System.Windows.Forms.MenuItem miOptions;
        private System.Windows.Forms.TreeView installedTree;
        private System.Windows.Forms.Label lblConvertProject;
        private System.Windows.Forms.Button btnConvertProject;
        private System.Windows.Forms.Label lblSwitch;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.OpenFileDialog OpenDialog;
        private System.Windows.Forms.Button btnswitch;
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnSwitchAR2;
        private System.Windows.Forms.Label lblInstalled;
        /// <summary>
        /// Owns the image list, so disposing the form disposes it as well.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The values are positions in the image strip, not declaration order: MenuItems is 3 and
        /// PackageActive is 4.
        /// </summary>
        private enum TreeIcons
        {
            DirectoryOpen = 0,
            Directory = 1,
            Package = 2,
            PackageActive = 4,
            MenuItems = 3,
            ToolbarReferences = 5
        }

        /// <summary>
        /// Selects which branch of RegisterDesigner runs.
        /// </summary>
        private enum ArVersion
        {
            Version1,
            Version2
        }

        #endregion

        #region Static Vars

        /// <summary>
        /// Relative to HKEY_LOCAL_MACHINE. The trailing backslash lets "Packages\", "Editors\" and
        /// the InstallDir lookup be joined directly, as in visualStudioKey + "Packages\" +
        /// packageGuidArnet1.
        /// </summary>
        const string visualStudioKey = @"Software\Microsoft\VisualStudio\7.1\";
        /// <summary>
        /// The same layout under the experimental hive, selected when expSuffix is true.
        /// </summary>
        const string visualStudioKeyExp = @"Software\Microsoft\VisualStudio\7.1Exp\";
        /// <summary>
        /// Name of the registry value that holds the IDE folder. Every .vsdir path is built from
        /// this value.
        /// </summary>
        const string installDir = @"InstallDir";
        /// <summary>
        /// These paths are relative to the IDE InstallDir value. They climb two folders to reach
        /// the language project-item folders.
        /// </summary>
        const string vbLocalProjectItems = @"..\..\VB7\VBProjectItems\Local Project Items\";
        /// <summary>
        /// Web project items folders are patched by ModifyActiveReportsVSDIR but never checked by
        /// CheckVSDIR.
        /// </summary>
        const string vbWebProjectItems = @"..\..\VB7\VBProjectItems\Web Project Items\";
        const string csharpLocalProjectItems = @"..\..\VC#\CSharpProjectItems\LocalProjectItems\";
        const string csharpWebProjectItems = @"..\..\VC#\CSharpProjectItems\WebProjectItems\";

        /// <summary>
        /// File name appended to each project items folder to reach the .vsdir file that is checked
        /// or patched.
        /// </summary>
        const string ARVSDir = @"ActiveReports.vsdir";

        /// <summary>
        /// Package guids. CheckRegisteredPackage looks them up under "Packages", and ModifyVSDIR
        /// swaps one for the other inside the .vsdir files.
        /// </summary>
        const string packageGuidArnet1 = @"{3A4F3D08-90B9-4130-B9AE-3F039609593C}";
        const string packageGuidArnet2 = @"{D40E64A9-DAC5-4FBC-A451-EE83E9BC7DE1}";
        /// <summary>
        /// Editor guids, used only to find the editor key whose "Package" value is compared with
        /// the package guids.
        /// </summary>
        const string editorGuidARNet1 = @"{9F77F63B-FF9B-4F11-8611-E2162E6F990A}";
        const string editorGuidARNet2 = @"{CBD7950C-9C33-4f64-92AD-A882E0C735D8}";
        /// <summary>
        /// These texts are the tree node captions and also the case labels in
        /// installedTree_MouseDown and UnregisterDesigner. Changing one changes all three places.
        /// </summary>
        const string arnet1Title = @"ActiveReports for .NET";
        const string arnet1ShortNameTitle = @"ActiveReports";
        const string arnet2Title = @"ActiveReports for .NET 2.0";
        const string arnet2ShortName = @"ActiveReports 2.0";
        #endregion

        #region Constructor

        /// <summary>
        /// The order matters: the top nodes and commonProgramFiles must exist before the scans that
        /// add children under them, and CheckRegisteredPackage runs last because it resets those
        /// nodes' icons and fills the label.
        /// </summary>
        public MainForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            
            // AddStrip cuts the bitmap into 16x16 images in strip order, with lime as transparent.
            // The TreeIcons values are indices into this strip.
            imageList.Images.AddStrip(Image.FromStream(
            Assembly.GetExecutingAssembly().GetManifestResourceStream("DataDynamics.ActiveReports.TreeViewImages.bmp")));

            // Both top nodes are added first, so their order in the tree is fixed whatever the
            // scans find.
            treeNodeAr1 = installedTree.Nodes.Add(arnet1Title);
            treeNodeAr1.SelectedImageIndex = treeNodeAr1.ImageIndex = (int) TreeIcons.Package;
            treeNodeAr2 = installedTree.Nodes.Add(arnet2Title);
            treeNodeAr2.SelectedImageIndex = treeNodeAr2.ImageIndex = (int) TreeIcons.Package;

            commonProgramFiles = ShellFolder.GetCommonProgramFilesFolder();

            // The branch is added before the scan so files can be placed under it. It is taken out
            // again when the folder is missing, so no empty branch is left.
            TreeNode assembliesNode = treeNodeAr1.Nodes.Add("Assemblies");
            assembliesNode.ImageIndex = (int) TreeIcons.Directory;
            assembliesNode.SelectedImageIndex = (int) TreeIcons.DirectoryOpen;
            assembliesNamesArnet1 = new StringCollection();
            assembliesFullNamesArnet1 = new StringCollection();

            // The folder is walked recursively, and every .dll in every subfolder is added. The
            // result is false only when the top folder itself does not exist. Subfolder results
            // are ignored.
            arnet1CommonFilesInstalled = CheckCommonAssemblies(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET",
                                                               assembliesNode, ref assembliesNamesArnet1, ref assembliesFullNamesArnet1);
            if(arnet1CommonFilesInstalled == false)
            {
                treeNodeAr1.Nodes.Remove(assembliesNode);
            }

            // The same steps for version 2, with its own folder and its own pair of lists.
            assembliesNode = treeNodeAr2.Nodes.Add("Assemblies");
            assembliesNode.ImageIndex = (int) TreeIcons.Directory;
            assembliesNode.SelectedImageIndex = (int) TreeIcons.DirectoryOpen;
            assembliesNamesArnet2 = new StringCollection();
            assembliesFullNamesArnet2 = new StringCollection();

            arnet2CommonFilesInstalled = CheckCommonAssemblies(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET 2.0",
                                                               assembliesNode, ref assembliesNamesArnet2, ref assembliesFullNamesArnet2);
            if(arnet2CommonFilesInstalled == false)
            {
                treeNodeAr2.Nodes.Remove(assembliesNode);
            }

            commonProgramsFolder = ShellFolder.GetCommonProgramsFolder();
            programsFolder = ShellFolder.GetProgramsFolder();

            // The Start menu branch follows the same add-then-remove pattern as the assemblies
            // branch.
            TreeNode nodeTemp = treeNodeAr1.Nodes.Add("Menu Items");
            nodeTemp.SelectedImageIndex = nodeTemp.ImageIndex = (int) TreeIcons.MenuItems;

            // Menu entries are looked for in the all-users Programs folder of the Start menu first
            // and in the user's only when the first folder is missing.
            bool installed = CheckMenuItems(commonProgramsFolder + @"\Data Dynamics\ActiveReports for .NET", nodeTemp);
            if(installed == false)
            {
                installed = CheckMenuItems(programsFolder + @"\Data Dynamics\ActiveReports for .NET", nodeTemp);
                if(installed == false)
                {
                    treeNodeAr1.Nodes.Remove(nodeTemp);
                }
            }
            // True when either Programs folder held the entry folder.
            arnet1StartMenuInstalled = installed;

            nodeTemp = treeNodeAr2.Nodes.Add("Menu Items");
            nodeTemp.SelectedImageIndex = nodeTemp.ImageIndex = (int) TreeIcons.MenuItems;

            installed = CheckMenuItems(commonProgramsFolder + @"\Data Dynamics\ActiveReports for .NET 2.0", nodeTemp);
            if(installed == false)
            {
                installed = CheckMenuItems(programsFolder + @"\Data Dynamics\ActiveReports for .NET 2.0", nodeTemp);
                if(installed == false)
                {
                    treeNodeAr2.Nodes.Remove(nodeTemp);
                }
            }
            arnet2StartMenuInstalled = installed;

            bool registryInstalled = false;

            // The Registry branch has two children, one per hive. Each child is removed when its
            // key is missing, and the branch itself is removed when both are gone.
            TreeNode registryNode = treeNodeAr1.Nodes.Add("Registry");
            registryNode.ImageIndex = (int) TreeIcons.Directory;
            registryNode.SelectedImageIndex = (int) TreeIcons.DirectoryOpen;

            TreeNode regLocalMachine = registryNode.Nodes.Add(@"Local Machine");
            regLocalMachine.ImageIndex = (int) TreeIcons.Directory;
            regLocalMachine.SelectedImageIndex = (int) TreeIcons.DirectoryOpen;

            // The key names differ by hive. Under HKEY_LOCAL_MACHINE the name ends in "for .NET";
            // under HKEY_CURRENT_USER it ends in ".Net".
            string regLocalKey = @"Software\Data Dynamics\ActiveReports for .NET";

            installed = CheckRegistryLocalMachine(regLocalKey, regLocalMachine);
            if(installed == false)
            {
                registryNode.Nodes.Remove(regLocalMachine);
            }
            else
            {
                // registryInstalled becomes true if either hive had the key, so one hit is enough
                // for the version to count as registry-installed.
                registryInstalled = true;
            }

            TreeNode regCU = registryNode.Nodes.Add(@"Current User");
            regCU.ImageIndex = (int) TreeIcons.Directory;
            regCU.SelectedImageIndex = (int) TreeIcons.DirectoryOpen;

            string regCUKey = @"Software\Data Dynamics\ActiveReports.Net";

            installed = CheckRegistryCurrentUser(regCUKey, regCU);
            if(installed == false)
            {
                registryNode.Nodes.Remove(regCU);
            }
            else
            {
                registryInstalled = true;
            }

            if(registryInstalled == false)
            {
                treeNodeAr1.Nodes.Remove(registryNode);
            }
            arnet1RegInstalled = registryInstalled;
            
            // Reset before the version 2 checks, so the result from version 1 does not carry over.
            registryInstalled = false;
            registryNode = treeNodeAr2.Nodes.Add("Registry");
            registryNode.ImageIndex = (int) TreeIcons.Directory;
            registryNode.SelectedImageIndex = (int) TreeIcons.DirectoryOpen;

            regLocalMachine = registryNode.Nodes.Add(@"Local Machine");
            regLocalMachine.ImageIndex = (int) TreeIcons.Directory;
            regLocalMachine.SelectedImageIndex = (int) TreeIcons.DirectoryOpen;

            regLocalKey = @"Software\Data Dynamics\ActiveReports for .NET 2.0";

            installed = CheckRegistryLocalMachine(regLocalKey, regLocalMachine);
            if(installed == false)
            {
                registryNode.Nodes.Remove(regLocalMachine);
            }
            else
            {
                registryInstalled = true;
            }

            regCU = registryNode.Nodes.Add(@"Current User");
            regCU.ImageIndex = (int) TreeIcons.Directory;
            regCU.SelectedImageIndex = (int) TreeIcons.DirectoryOpen;

            // Version 2 uses the same per-hive naming, with " 2.0" appended.
            regCUKey = @"Software\Data Dynamics\ActiveReports.Net 2.0";

            installed = CheckRegistryCurrentUser(regCUKey, regCU);
            if(installed == false)
            {
                registryNode.Nodes.Remove(regCU);
            }
            else
            {
                registryInstalled = true;
            }

            if(registryInstalled == false)
            {
                treeNodeAr2.Nodes.Remove(registryNode);
            }
            // True when either version 2 key was found.
            arnet2RegInstalled = registryInstalled;

            TreeNode arInstalled;

            // When nothing was detected for a version, its switch button is disabled, so that
            // version cannot be registered from this form.
            if(arnet1StartMenuInstalled == false && arnet1CommonFilesInstalled == false && arnet1RegInstalled == false)
            {
                arInstalled = treeNodeAr1.Nodes.Add("Is not installed");
                arInstalled.SelectedImageIndex = arInstalled.ImageIndex = (int) TreeIcons.Directory;
                btnswitch.Enabled = false;
            }
            if(arnet2StartMenuInstalled == false && arnet2CommonFilesInstalled == false && arnet2RegInstalled == false)
            {
                arInstalled = treeNodeAr2.Nodes.Add("Is not installed");
                arInstalled.SelectedImageIndex = arInstalled.ImageIndex = (int) TreeIcons.Directory;
                btnSwitchAR2.Enabled = false;
            }
            // Sets the registered flags and the label before the form is shown.
            CheckRegisteredPackage();

            // At construction expSuffix is still false, so devenvPath comes from the normal 7.1
            // hive. When InstallDir is missing, the value is just "\devenv.exe".
            RegistryKey regHVSKey = Registry.LocalMachine.OpenSubKey(expSuffix == true ? visualStudioKeyExp : visualStudioKey);

            if(regHVSKey != null)
            {
                devenvPath = regHVSKey.GetValue(installDir) as string;
                devenvPath += @"\devenv.exe";
            }
        }

        /// <summary>
        /// Recomputes ar1/ar2DesignerRegistered, ar1/ar2VSDirIsSet and lblInstalled from the hive
        /// chosen by expSuffix. It runs at startup, after every register or unregister, and when
        /// the hive option changes. When both versions pass all three tests, the version 2 message
        /// is written last and so is the one shown.
        /// </summary>
        private void CheckRegisteredPackage()
        {
            // Cleared first so that a message from an earlier check does not remain once neither
            // version passes.
            lblInstalled.Text = string.Empty;

            #region AR 1

            ar1DesignerRegistered = false;
            // The flag and the icon are reset before the try, so they stay reset if a lookup
            // inside it throws.
            treeNodeAr1.SelectedImageIndex = treeNodeAr1.ImageIndex = (int) TreeIcons.Package;
            try
            {
                // FindEditorPackageGuid returns an empty string when the editor key is missing.
                // CompareTo is then non-zero, so the version is not reported as registered.
                string packageGuid = FindEditorPackageGuidARNet1(expSuffix == true ? visualStudioKeyExp : visualStudioKey);

                // CheckVSDIR can throw when the hive key is missing. The catch below then leaves
                // ar1DesignerRegistered false and the label empty for this version.
                ar1VSDirIsSet = CheckVSDIR(expSuffix == true ? visualStudioKeyExp : visualStudioKey, packageGuidArnet1);

                installedPackageProductName = string.Empty;
                string keyPath = string.Format(@"{0}Packages\{1}", expSuffix == true ? visualStudioKeyExp : visualStudioKey, packageGuidArnet1);
                // The key is opened read-only. Its presence alone sets ar1DesignerRegistered, even
                // when the .vsdir or editor tests fail.
                RegistryKey packageKey = Registry.LocalMachine.OpenSubKey(keyPath);
                if(packageKey != null)
                {
                    ar1DesignerRegistered = true;
                }
                // The label is set only when three things agree: the package key exists, both
                // .vsdir files name this package, and the editor's "Package" value equals this
                // package guid. When none of this holds for either version, the label stays empty.
                if(packageKey != null && ar1VSDirIsSet == true && packageGuidArnet1.CompareTo(packageGuid) == 0)
                {
                    lblInstalled.Text = "ActiveReports for .NET 1.0 is currently registered to Visual Studio."; 
                }
            }
            catch(Exception ex)
            {
            }

            #endregion        

            #region AR 2.0

            // The same three tests for version 2. This block runs even when the version 1 block
            // threw.
            ar2DesignerRegistered = false;
            treeNodeAr2.SelectedImageIndex = treeNodeAr2.ImageIndex = (int) TreeIcons.Package;
            try
            {
                string packageGuid = FindEditorPackageGuidARNet2(expSuffix == true ? visualStudioKeyExp : visualStudioKey);
                
                ar2VSDirIsSet = CheckVSDIR(expSuffix == true ? visualStudioKeyExp : visualStudioKey, packageGuidArnet2);

                // The same key layout as in the version 1 block, with packageGuidArnet2 as the
                // subkey name.
                string keyPath = string.Format(@"{0}Packages\{1}", expSuffix == true ? visualStudioKeyExp : visualStudioKey, packageGuidArnet2);
                RegistryKey packageKey = Registry.LocalMachine.OpenSubKey(keyPath);
                if(packageKey != null)
                {
                    ar2DesignerRegistered = true;
                }
                if(packageKey != null && ar2VSDirIsSet == true && packageGuidArnet2.CompareTo(packageGuid) == 0)
                {
                    lblInstalled.Text = "ActiveReports for .NET 2.0 is currently registered to Visual Studio."; 
                }
            }
            catch(Exception ex)
            {
            }

            #endregion
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Disposing the designer components and quitting the DTE instance happen only for explicit
        /// disposal, not during finalization.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if(disposing)
            {
                // components holds the image list created in InitializeComponent.
                if (components != null) 
                {
                    components.Dispose();
                }
                if(dte != null)
                {
                    try
                    {
                        // Quit ends the automation instance started by CreateObject, which would
                        // otherwise stay running after this form closes. Failures here are ignored
                        // so disposal can finish.
                        dte.Quit();
                    }
                    catch(Exception ex)
                    {
                    }
                    finally
                    {
                        dte = null;
                    }
                }
            }
            // The base Form disposal runs in both cases, after the form's own resources are
            // released.
            base.Dispose( disposing );
        }

        #endregion

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miExit = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.miChangeProjectReferences = new System.Windows.Forms.MenuItem();
            this.miOptions = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.miAbout = new System.Windows.Forms.MenuItem();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.treeMenu = new System.Windows.Forms.ContextMenu();
            this.miRegisterDesigner = new System.Windows.Forms.MenuItem();
            this.miUnregisterDesigner = new System.Windows.Forms.MenuItem();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.installedTree = new System.Windows.Forms.TreeView();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.lblConvertProject = new System.Windows.Forms.Label();
            this.btnConvertProject = new System.Windows.Forms.Button();
            this.lblSwitch = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.OpenDialog = new System.Windows.Forms.OpenFileDialog();
            this.btnswitch = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.btnSwitchAR2 = new System.Windows.Forms.Button();
            this.lblInstalled = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuItem1,
                                                                                      this.menuItem3,
                                                                                      this.menuItem2});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                       this.miExit});
            this.menuItem1.Text = "&File";
            // 
            // miExit
            // 
            this.miExit.Index = 0;
            this.miExit.Text = "Exit";
            this.miExit.Click += new System.EventHandler(this.miExit_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 1;
            this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                       this.miChangeProjectReferences,
                                                                                       this.miOptions});
            this.menuItem3.Text = "&Tools";
            // 
            // miChangeProjectReferences
            // 
            this.miChangeProjectReferences.Index = 0;
            this.miChangeProjectReferences.Text = "&Change References...";
            this.miChangeProjectReferences.Click += new System.EventHandler(this.miChangeProjectReferences_Click);
            // 
            // miOptions
            // 
            this.miOptions.Index = 1;
            this.miOptions.Text = "&Options...";
            this.miOptions.Click += new System.EventHandler(this.miOptions_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 2;
            this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                       this.miAbout});
            this.menuItem2.Text = "&Help";
            // 
            // miAbout
            // 
            this.miAbout.Index = 0;
            this.miAbout.Text = "&About";
            this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
            // 
            // imageList
            // 
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Lime;
            // 
            // treeMenu
            // 
            this.treeMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.miRegisterDesigner,
                                                                                      this.miUnregisterDesigner});
            // 
            // miRegisterDesigner
            // 
            this.miRegisterDesigner.Index = 0;
            this.miRegisterDesigner.Text = "Register Designer";
            this.miRegisterDesigner.Click += new System.EventHandler(this.miRegisterDesigner_Click);
            // 
            // miUnregisterDesigner
            // 
            this.miUnregisterDesigner.Index = 1;
            this.miUnregisterDesigner.Text = "Unregister Designer";
            this.miUnregisterDesigner.Click += new System.EventHandler(this.miUnregisterDesigner_Click);
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(0, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 251);
            this.splitter1.TabIndex = 3;
            this.splitter1.TabStop = false;
            // 
            // installedTree
            // 
            this.installedTree.ImageList = this.imageList;
            this.installedTree.Location = new System.Drawing.Point(272, 16);
            this.installedTree.Name = "installedTree";
            this.installedTree.Size = new System.Drawing.Size(280, 232);
            this.installedTree.TabIndex = 12;
            this.installedTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.installedTree_MouseDown);
            // 
            // statusBar
            // 
            this.statusBar.Location = new System.Drawing.Point(0, 251);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(560, 22);
            this.statusBar.TabIndex = 11;
            this.statusBar.Text = "Ready";
            // 
            // lblConvertProject
            // 
            this.lblConvertProject.Location = new System.Drawing.Point(72, 112);
            this.lblConvertProject.Name = "lblConvertProject";
            this.lblConvertProject.Size = new System.Drawing.Size(192, 40);
            this.lblConvertProject.TabIndex = 20;
            this.lblConvertProject.Text = "Convert ActiveReports Projects";
            // 
            // btnConvertProject
            // 
            this.btnConvertProject.Image = ((System.Drawing.Image) (resources.GetObject("btnConvertProject.Image")));
            this.btnConvertProject.Location = new System.Drawing.Point(16, 112);
            this.btnConvertProject.Name = "btnConvertProject";
            this.btnConvertProject.Size = new System.Drawing.Size(48, 40);
            this.btnConvertProject.TabIndex = 17;
            this.btnConvertProject.Click += new System.EventHandler(this.btnConvertProject_Click);
            // 
            // lblSwitch
            // 
            this.lblSwitch.Location = new System.Drawing.Point(72, 16);
            this.lblSwitch.Name = "lblSwitch";
            this.lblSwitch.Size = new System.Drawing.Size(192, 40);
            this.lblSwitch.TabIndex = 16;
            this.lblSwitch.Text = "Switch the Visual Studio Reference to ActiveReports for .NET 1.0";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.label1.Location = new System.Drawing.Point(272, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(208, 16);
            this.label1.TabIndex = 15;
            this.label1.Text = "System Diagnosis:";
            // 
            // btnswitch
            // 
            this.btnswitch.Image = ((System.Drawing.Image) (resources.GetObject("btnswitch.Image")));
            this.btnswitch.Location = new System.Drawing.Point(16, 16);
            this.btnswitch.Name = "btnswitch";
            this.btnswitch.Size = new System.Drawing.Size(48, 40);
            this.btnswitch.TabIndex = 14;
            this.btnswitch.Click += new System.EventHandler(this.btnswitch_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(72, 64);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(192, 40);
            this.label2.TabIndex = 22;
            this.label2.Text = "Switch the Visual Studio Reference to ActiveReports for .NET 2.0";
            // 
            // btnSwitchAR2
            // 
            this.btnSwitchAR2.Image = ((System.Drawing.Image) (resources.GetObject("btnSwitchAR2.Image")));
            this.btnSwitchAR2.Location = new System.Drawing.Point(16, 64);
            this.btnSwitchAR2.Name = "btnSwitchAR2";
            this.btnSwitchAR2.Size = new System.Drawing.Size(48, 40);
            this.btnSwitchAR2.TabIndex = 21;
            this.btnSwitchAR2.Click += new System.EventHandler(this.btnSwitchAR2_Click);
            // 
            // lblInstalled
            // 
            this.lblInstalled.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.lblInstalled.Location = new System.Drawing.Point(16, 168);
            this.lblInstalled.Name = "lblInstalled";
            this.lblInstalled.Size = new System.Drawing.Size(240, 40);
            this.lblInstalled.TabIndex = 23;
            // 
            // MainForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(560, 273);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                           this.lblInstalled,
                                                                           this.label2,
                                                                           this.btnSwitchAR2,
                                                                           this.btnConvertProject,
                                                                           this.lblSwitch,
                                                                           this.label1,
                                                                           this.btnswitch,
                                                                           this.splitter1,
                                                                           this.installedTree,
                                                                           this.statusBar,
                                                                           this.lblConvertProject});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu;
            this.Name = "MainForm";
            this.Text = "Data Dynamics ActiveReports Version Switch";
            this.ResumeLayout(false);

        }
        #endregion

        #region Main Method

        /// <summary>
        /// Windows Forms and the COM automation used here need a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Runs the message loop until MainForm closes. Closing the form disposes it, and
            // Dispose then quits the DTE instance.
            Application.Run(new MainForm());
        }

        #endregion

        #region Event Handlers

        private void miExit_Click(object sender, System.EventArgs e)
        {
            // Close leads to Dispose, which quits the DTE instance if one was created.
            this.Close();
        }

        private void miAbout_Click(object sender, System.EventArgs e)
        {
            // Shown modally, with this form as owner.
            About about = new About();
            about.ShowDialog(this);
        }

        #endregion

        /// <summary>
        /// Fills the two collections in parallel, so the same index gives a file name and its full
        /// path. This pairing is relied on in UpdateSolutionProjectReferences71.
        /// </summary>
        private bool CheckCommonAssemblies(string path, TreeNode assembliesTreeNode,
                                           ref StringCollection assembliesNames, ref StringCollection assembliesFullNames)
        {
            // Only DirectoryNotFoundException is caught. It marks the path as absent, and any
            // other exception goes back to the caller.
            try
            {
                DirectoryInfo arPath = new DirectoryInfo(path);
                // Only the .dll files directly in this folder are listed here. Deeper files are
                // reached through the recursion below.
                FileInfo[] assemblies = arPath.GetFiles("*.dll");

                int i = assemblies.Length;
                FileInfo ai;
                TreeNode assemblyNode;

                for(int k = 0; k < i; k++)
                {
                    ai = assemblies[k];
                    // Both collections get their entry in the same iteration, so their indexes
                    // stay aligned.
                    assembliesNames.Add(ai.Name);
                    assembliesFullNames.Add(ai.FullName);

                    // Each assembly node uses the folder icon pair, the same as the folder nodes.
                    assemblyNode = assembliesTreeNode.Nodes.Add(ai.Name);
                    assemblyNode.ImageIndex = (int) TreeIcons.Directory;
                    assemblyNode.SelectedImageIndex = (int) TreeIcons.DirectoryOpen;
                }

                DirectoryInfo subDirInfo;
                // Files are listed before subfolders, so a folder's own assemblies appear above
                // its subfolder nodes in the tree.
                DirectoryInfo[] subDirs = arPath.GetDirectories();
                i = subDirs.Length;
                for(int k = 0; k < i; k++)
                {
                    subDirInfo = subDirs[k];
                    // The subfolder node is created before the recursive call, so the files found
                    // inside are added under it.
                    assemblyNode = assembliesTreeNode.Nodes.Add(subDirInfo.Name);
                    assemblyNode.ImageIndex = (int) TreeIcons.Directory;
                    assemblyNode.SelectedImageIndex = (int) TreeIcons.DirectoryOpen;
                    // The same collections are passed down, so every level appends to one flat
                    // list of names and paths.
                    CheckCommonAssemblies(subDirInfo.FullName, assemblyNode, ref assembliesNames, ref assembliesFullNames);
                }
            }
            catch(DirectoryNotFoundException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Mirrors every file and subfolder under a Start menu folder into the tree. It returns
        /// false only when the top folder does not exist.
        /// </summary>
        private bool CheckMenuItems(string path, TreeNode node)
        {
            TreeNode subNode;
            try
            {
                DirectoryInfo miPath = new DirectoryInfo(path);
                // All files are listed, whatever their extension.
                FileInfo[] menuItems = miPath.GetFiles();
            
                int i = menuItems.Length;

                FileInfo mi;
                for(int k = 0; k < i; k++)
                {
                    mi = menuItems[k];
                    // Files and folders in this branch use the same MenuItems icon for both
                    // states.
                    subNode = node.Nodes.Add(mi.Name);
                    subNode.SelectedImageIndex = subNode.ImageIndex = (int) TreeIcons.MenuItems;
                }
            
                DirectoryInfo subDirInfo;
                DirectoryInfo[] subDirs = miPath.GetDirectories();
                i = subDirs.Length;
                for(int k = 0; k < i; k++)
                {
                    subDirInfo = subDirs[k];
                    subNode = node.Nodes.Add(subDirInfo.Name);
                    subNode.SelectedImageIndex = subNode.ImageIndex = (int) TreeIcons.MenuItems;
                    // The result for a subfolder is ignored, in the same way as in
                    // CheckCommonAssemblies.
                    CheckMenuItems(subDirInfo.FullName, subNode);
                }
            }
            catch(DirectoryNotFoundException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows every value (name node, with the data as its child) and every subkey beneath it,
        /// recursively.
        /// </summary>
        private bool CheckRegistryLocalMachine(string path, TreeNode node)
        {
            try
            {
                // OpenSubKey returns null for a missing key. GetValueNames then throws, and the
                // method returns false, which removes the node from the tree.
                RegistryKey registryPackageSubKey = Registry.LocalMachine.OpenSubKey(path);
                // Values are listed first and subkeys after them, so at each level the values
                // appear above the nested keys.
                string[] packageValueNames = registryPackageSubKey.GetValueNames();

                int j = packageValueNames.Length;
                object value;
                TreeNode tn;
                TreeNode childTN;
                for(int i = 0; i < j; i++)
                {
                    // The value is added as a child of its name node through ToString, so for
                    // multi-string or binary data the child shows the type name, not the contents.
                    value = registryPackageSubKey.GetValue(packageValueNames[i]);
                    // The empty value name is the key's default value, so it is shown as
                    // "(Default)".
                    if(packageValueNames[i] == string.Empty)
                    {
                        tn = node.Nodes.Add("(Default)");
                    }
                    else
                    {
                        tn = node.Nodes.Add(packageValueNames[i]);
                    }
                    tn.ImageIndex = (int) TreeIcons.Directory;
                    tn.SelectedImageIndex = (int) TreeIcons.DirectoryOpen;
                    childTN = tn.Nodes.Add(value.ToString());
                    childTN.ImageIndex = (int) TreeIcons.Directory;
                    childTN.SelectedImageIndex = (int) TreeIcons.DirectoryOpen;
                }

                // Subkeys are read from the same open key before it is closed.
                string[] regKeyNames = registryPackageSubKey.GetSubKeyNames();
                j = regKeyNames.Length;
                
                for(int i = 0; i < j; i ++)
                {
                    TreeNode regNamedKey = node.Nodes.Add(regKeyNames[i]);
                    regNamedKey.ImageIndex = (int) TreeIcons.Directory;
                    regNamedKey.SelectedImageIndex = (int) TreeIcons.DirectoryOpen;
                    // Results for subkeys are ignored. Only a failure on the top key reports the
                    // branch as missing.
                    CheckRegistryLocalMachine(path + "\\" + regKeyNames[i], regNamedKey);
                }
                // The key is closed only when the walk finishes. If an exception is thrown
                // earlier, control goes straight to the catch.
                registryPackageSubKey.Close();
            }
            catch(Exception ex)
            {
                // Any exception ends this level with false. For nested calls this is ignored, and
                // the nodes already added stay in the tree.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Works like CheckRegistryLocalMachine, with every lookup made under HKEY_CURRENT_USER.
        /// </summary>
        private bool CheckRegistryCurrentUser(string path, TreeNode node)
        {
            try
            {
                RegistryKey registryPackageSubKey = Registry.CurrentUser.OpenSubKey(path);
                string[] packageValueNames = registryPackageSubKey.GetValueNames();

                int j = packageValueNames.Length;
                object value;
                TreeNode tn;
                TreeNode childTN;
                for(int i = 0; i < j; i++)
                {
                    value = registryPackageSubKey.GetValue(packageValueNames[i]);
                    if(packageValueNames[i] == string.Empty)
                    {
                        tn = node.Nodes.Add("(Default)");
                    }
                    else
                    {
                        tn = node.Nodes.Add(packageValueNames[i]);
                    }
                    tn.ImageIndex = (int) TreeIcons.Directory;
                    tn.SelectedImageIndex = (int) TreeIcons.DirectoryOpen;
                    childTN = tn.Nodes.Add(value.ToString());
                    childTN.ImageIndex = (int) TreeIcons.Directory;
                    childTN.SelectedImageIndex = (int) TreeIcons.DirectoryOpen;
                }

                string[] regKeyNames = registryPackageSubKey.GetSubKeyNames();
                j = regKeyNames.Length;
                
                for(int i = 0; i < j; i ++)
                {
                    TreeNode regNamedKey = node.Nodes.Add(regKeyNames[i]);
                    regNamedKey.ImageIndex = (int) TreeIcons.Directory;
                    regNamedKey.SelectedImageIndex = (int) TreeIcons.DirectoryOpen;
                    // Recursion stays in HKEY_CURRENT_USER and builds the child path the same way.
                    CheckRegistryCurrentUser(path + "\\" + regKeyNames[i], regNamedKey);
                }
                registryPackageSubKey.Close();
            }
            catch(Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Registers the assembly at path for COM interop. A missing file or a load failure is
        /// shown in a message box and nothing is registered. No exception leaves this method from
        /// those two steps.
        /// </summary>
        private void RegisterAssembly(string path)
        {
            if(File.Exists(path) == false)
            {
                MessageBox.Show(this, string.Format(Resources.GetString("PathDoesNotExist", "Path was not found: {0}"), path), this.Text);
                return;
            }

            Assembly assembly = null;
            // A new RegistrationServices object is created for every call. It holds no state
            // between calls.
            System.Runtime.InteropServices.RegistrationServices regSrv = new RegistrationServices();

            try
            {
                // LoadFile loads from exactly this path, so the registration refers to the
                // installed file.
                assembly = Assembly.LoadFile(path);
            }
            catch(Exception ex)
            {
                MessageBox.Show(this, ex.Message, this.Text);
            }

            // assembly stays null when LoadFile threw, which skips registration after the error
            // message.
            if(assembly != null)
            {
                // SetCodeBase records the file location in the COM registration, so the assembly
                // is found at its install path and not only in the GAC.
                bool fRes = regSrv.RegisterAssembly(assembly, AssemblyRegistrationFlags.SetCodeBase);

                if(fRes == false)
                {
                    MessageBox.Show(this, string.Format(Resources.GetString("FailedToRegisterAssembly", "Failed to register assembly: {0}"), path), this.Text);
                }
            }
        }

        /// <summary>
        /// The reverse of RegisterAssembly. Here the unregister call is also wrapped, so its
        /// exceptions are shown as messages too.
        /// </summary>
        private void UnregisterAssembly(string path)
        {
            if(File.Exists(path) == false)
            {
                MessageBox.Show(this, string.Format(Resources.GetString("PathDoesNotExist", "Path was not found: {0}"), path), this.Text);
                return;
            }

            Assembly assembly = null;
            // A fresh RegistrationServices object, the same as in RegisterAssembly.
            System.Runtime.InteropServices.RegistrationServices regSrv = new RegistrationServices();
            try
            {
                assembly = Assembly.LoadFile(path);
            }
            catch(Exception ex)
            {
                // A load failure shows a fixed message with the path instead of the exception
                // text.
                MessageBox.Show(this, string.Format(Resources.GetString("CouldNotLoadTheAssembly", "Could not load the assembly: {0}"), path), this.Text);
            }

            if(assembly != null)
            {
                try
                {
                    // UnregisterAssembly returns false when no types were unregistered, which
                    // leads to the message below.
                    bool fRes = regSrv.UnregisterAssembly(assembly);
                    if(fRes == false)
                    {
                        MessageBox.Show(this, string.Format(Resources.GetString("FailedToRegisterAssembly", "Failed to register assembly: {0}"), path), this.Text);
                    }
                }
                catch(Exception ex)
                {
                    MessageBox.Show(this, ex.Message, this.Text);
                }
            }
        }

        /// <summary>
        /// Opens the register/unregister context menu for a right-click on a top-level product
        /// node. Left-clicks and clicks on empty space do nothing.
        /// </summary>
        private void installedTree_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // GetNodeAt returns null when the point is not over a node, and the method then
                // exits.
                TreeNode node = installedTree.GetNodeAt(e.X, e.Y);
                if(node == null)
                {
                    return;
                }
                // Coordinates from the event are relative to the tree, which is the control the
                // menu is shown on.
                Point loc = new Point(e.X, e.Y);
                // Only the two top-level product nodes open the context menu, matched by their
                // text. The node is selected first because UnregisterDesigner reads
                // SelectedNode.Text.
                switch(node.Text)
                {
                    case arnet1Title:
                        installedTree.SelectedNode = node;
                        treeMenu.Show(installedTree, loc);
                        break;
                    case arnet2Title:
                        installedTree.SelectedNode = node;
                        treeMenu.Show(installedTree, loc);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The status bar and cursor are restored in finally, even when registration throws.
        /// </summary>
        private void RegisterDesigner(ArVersion version)
        {
            // Makes version's designer the registered one. It unregisters the other version when
            // needed, registers this version's package and assemblies, then swaps the guid in the
            // .vsdir files. Errors from steps that do not report on their own are shown in a
            // message box.
            string oldStatusBarText = statusBar.Text;

            statusBar.Text = Resources.GetString("WorkingStatus", "Working");
            Cursor oldCursor = Cursor;
            // Both the form cursor and Cursor.Current are set, so the wait cursor shows while the
            // work blocks the UI thread.
            Cursor = Cursor.Current = Cursors.WaitCursor;
            
            try
            {
                switch(version)
                {
                    case ArVersion.Version1:
                        // The other version is unregistered first, but only when its files were
                        // found at startup and its package key existed at the last check.
                        // Otherwise the Unregister calls would hit missing paths and show "Path
                        // was not found" messages.
                        if(arnet2CommonFilesInstalled == true && ar2DesignerRegistered == true)
                        {
                            RegSvr.Unregister(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET 2.0\ARVSPackage.dll");
                            UnregisterAssembly(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET 2.0\ActiveReports.Design2.dll");
                            UnregisterAssembly(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET 2.0\ActiveReports.Wizards.Addin.dll");
                        }
                        // The package file is registered first and the assemblies after it. For
                        // version 1 the set includes the HVS2003.dll file under Wizards, which
                        // version 2 does not have.
                        RegSvr.Register(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET\ARVSPackage.dll");
                        RegisterAssembly(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET\ActiveReports.Design.dll");
                        RegisterAssembly(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET\Wizards\HVS2003.dll");
                        RegisterAssembly(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET\ActiveReports.Wizards.Addin.dll");
                                                                                    
                        // The arguments are (old, new), so switching to version 1 rewrites every
                        // version 2 guid in the .vsdir files to the version 1 guid. The Version2
                        // case swaps them the other way.
                        ModifyActiveReportsVSDIR(expSuffix == true ? visualStudioKeyExp : visualStudioKey, packageGuidArnet2, packageGuidArnet1);
                        break;
                    case ArVersion.Version2:
                        // The mirror of the Version1 case, with the version 1 flags deciding
                        // whether version 1 is unregistered first.
                        if(arnet1CommonFilesInstalled == true && ar1DesignerRegistered == true)
                        {
                            RegSvr.Unregister(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET\ARVSPackage.dll");
                            UnregisterAssembly(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET\ActiveReports.Design.dll");
                            UnregisterAssembly(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET\Wizards\HVS2003.dll");
                            UnregisterAssembly(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET\ActiveReports.Wizards.Addin.dll");
                        }
                        // Version 2 registers its package and two assemblies. Its designer
                        // assembly has its own name, Design2.dll.
                        RegSvr.Register(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET 2.0\ARVSPackage.dll");
                        RegisterAssembly(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET 2.0\ActiveReports.Design2.dll");
                        RegisterAssembly(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET 2.0\ActiveReports.Wizards.Addin.dll");
                                                                                    
                        // Old and new are reversed here, so every packageGuidArnet1 in the .vsdir
                        // files becomes packageGuidArnet2.
                        ModifyActiveReportsVSDIR(expSuffix == true ? visualStudioKeyExp : visualStudioKey, packageGuidArnet1, packageGuidArnet2);
                        break;
                    default:
                        break;
                }
                
                // This re-reads the registry and the .vsdir files so the flags and the label match
                // what was just written. Later switches depend on these flags.
                CheckRegisteredPackage();
            }
            catch(Exception ex)
            {
                // Reports exceptions that reach this level, such as a failed registry lookup in
                // ModifyActiveReportsVSDIR, after which the later steps are skipped.
                MessageBox.Show(this, ex.Message, this.Text);            
            }
            finally
            {
                // Restores the cursor and status text saved at the start, whatever path led here.
                Cursor = Cursor.Current = oldCursor;
                statusBar.Text = oldStatusBarText;
            }
        }

        /// <summary>
        /// Unregisters the designer of the product node selected in the tree. The .vsdir files are
        /// left as they are, so the guid they name does not change here.
        /// </summary>
        private void UnregisterDesigner()
        {
            string oldStatusBarText = statusBar.Text;

            // Uses the same status and cursor handling as RegisterDesigner.
            statusBar.Text = Resources.GetString("WorkingStatus", "Working");
            Cursor oldCursor = Cursor;
            Cursor = Cursor.Current = Cursors.WaitCursor;
            
            try
            {
                // Dispatches on the text of the node chosen through the context menu. Any other
                // node text does nothing apart from the re-check.
                switch(installedTree.SelectedNode.Text)
                {
                    case arnet1Title:
                        // For version 1 the package, the Design assembly and the HVS2003 wizard
                        // assembly are unregistered. The Wizards.Addin assembly that
                        // RegisterDesigner registers is not part of this list.
                        RegSvr.Unregister(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET\ARVSPackage.dll");
                        UnregisterAssembly(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET\ActiveReports.Design.dll");
                        UnregisterAssembly(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET\Wizards\HVS2003.dll");
                        break;
                    case arnet2Title:
                        // For version 2 only the package and the Design2 assembly are
                        // unregistered.
                        RegSvr.Unregister(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET 2.0\ARVSPackage.dll");
                        UnregisterAssembly(commonProgramFiles + @"\Data Dynamics\ActiveReports for .NET 2.0\ActiveReports.Design2.dll");
                        break;
                    default:
                        break;
                }
                // Refreshes the flags and the label, so the next switch sees that this version's
                // package key may be gone.
                CheckRegisteredPackage();
            }
            catch(Exception ex)
            {
                MessageBox.Show(this, ex.Message, this.Text);            
            }
            finally
            {
                Cursor = Cursor.Current = oldCursor;
                statusBar.Text = oldStatusBarText;
            }
        }

        /// <summary>
        /// Opens the solution at path in the shared DTE instance, then goes through each VB and C#
        /// project. Every reference whose name matches a file in referencesNames is replaced by the
        /// full path stored at the same index in referencesFullNames. Example: if referencesNames
        /// holds "Foo.dll" at index 2, a reference named "Foo" is removed and
        /// referencesFullNames[2] is added. The solution is then saved and closed.
        /// </summary>
        private void UpdateSolutionProjectReferences71(string path, System.Collections.Specialized.StringCollection referencesNames,
                                                       StringCollection referencesFullNames)
        {
            try
            {
                if(dte == null)
                {
                    // The ProgID starts a separate Visual Studio 7.1 automation instance. It is
                    // created once, reused for every solution in a batch, and shut down with Quit
                    // in Dispose.
                    dte = Interaction.CreateObject("VisualStudio.DTE.7.1", "") as EnvDTE.DTE;
                }

                // CreateObject throws when the ProgID is not registered, and the outer catch
                // reports that. This check covers a created object that is not a DTE.
                if(dte == null)
                {
                    MessageBox.Show(this, Resources.GetString("DTEIsNull", "The environment is null"), this.Text);
                    return;
                }

                try
                {
                    // The path is wrapped in quotes so that a path with spaces is passed as one
                    // command argument.
                    dte.ExecuteCommand("File.OpenFile", "\"" + path + "\"");

                    if(dte.Solution == null)
                    {
                        MessageBox.Show(this, Resources.GetString("SolutionIsNull", "The solution is null"), this.Text);
                        return;
                    }
                    try
                    {
                        // A failed open shows a message and returns. The finally below still
                        // closes the solution.
                        dte.Solution.Open(path);
                    }
                    catch(Exception exDte)
                    {
                        MessageBox.Show(this, string.Format(Resources.GetString("FailedToOpenSolution", "Failed to open solution {0}"), path), this.Text);
                        return;
                    }

                    string refName;
                    VSProject prj;
                    References refs;
                    // Projects are visited in the order the solution lists them. Each project is
                    // handled on its own, with its own removal and addition lists.
                    foreach(EnvDTE.Project project in dte.Solution.Projects)
                    {
                        switch(project.Kind)
                        {
                            // Only VB and C# projects are converted. Projects of any other Kind
                            // are skipped unchanged.
                            case "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}": //CSharpProject
                            case "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}": //VBProject
                                // Fresh lists for each project, so references collected for one
                                // project are never applied to another.
                                ArrayList refsForRemove = new ArrayList();
                                ArrayList refsForAdd = new ArrayList();
                                // project.Object is cast to VSProject to get the References
                                // collection. For a project that does not expose it, the cast
                                // gives null.
                                prj = project.Object as VSProject;
                                if(prj == null)
                                {
                                    MessageBox.Show(this, Resources.GetString("ProjectIsNull", "The project is null"), this.Text);
                                    // The break leaves only the switch, so the loop goes on with
                                    // the next project.
                                    break;
                                }
                                refs = prj.References;
                                if(refs == null)
                                {
                                    MessageBox.Show(this, string.Format(Resources.GetString("ProjectHasNoReferences", "The {0} project has no references"), prj.Project.Name), this.Text);
                                    break;
                                }
                                foreach(Reference reference in refs)
                                {
                                    // Reference.Name carries no extension, but the collected names
                                    // are file names such as "ActiveReports.Design.dll", so ".dll"
                                    // is appended before the lookup. IndexOf returns the first
                                    // match, so when a file name occurs in several subfolders, the
                                    // first folder scanned wins.
                                    refName = string.Format("{0}.dll", reference.Name);

                                    int index = referencesNames.IndexOf(refName);
                                    if(index > -1)
                                    {
                                        // The replacement is the full path of the file in the
                                        // target version's folder, so refs.Add below adds the
                                        // reference by file path.
                                        refsForAdd.Add(referencesFullNames[index]);
                                        refsForRemove.Add(reference);
                                    }
                                    // The designer assembly has a different name in each version
                                    // ("ActiveReports.Design" and "ActiveReports.Design2"), so a
                                    // name match alone cannot carry it across. This branch and the
                                    // next one map each name to the other.
                                    if(reference.Name.CompareTo("ActiveReports.Design2") == 0)
                                    {
                                        index = referencesNames.IndexOf("ActiveReports.Design.dll");
                                        if(index > -1)
                                        {
                                            refsForAdd.Add(referencesFullNames[index]);
                                            refsForRemove.Add(reference);
                                        }
                                    }
                                    if(reference.Name.CompareTo("ActiveReports.Design") == 0)
                                    {
                                        index = referencesNames.IndexOf("ActiveReports.Design2.dll");
                                        if(index > -1)
                                        {
                                            refsForAdd.Add(referencesFullNames[index]);
                                            refsForRemove.Add(reference);
                                        }
                                    }
                                }

                                // Removals and additions run only after the enumeration of refs
                                // has finished, so the References collection is not changed while
                                // it is being walked. Every entry in refsForAdd was pushed
                                // together with one entry in refsForRemove, so both lists share
                                // the count j and the same index k.
                                int j = refsForRemove.Count;
                                int k;
                                Reference refForRemove;
                                for(k = 0; k < j; k++)
                                {
                                    refForRemove = refsForRemove[k] as Reference;
                                    // Each collected Reference object is removed from its project
                                    // one at a time.
                                    refForRemove.Remove();
                                }
                                // All old references are removed before any new one is added. A
                                // reference whose assembly name stays the same is therefore never
                                // in the project twice at the same moment.
                                for(k = 0; k < j; k++)
                                {
                                    refName = refsForAdd[k] as string;
                                    // Additions follow the order in which the matches were found
                                    // in the project's references.
                                    refs.Add(refName);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch(Exception exDteCommand)
                {
                    MessageBox.Show(this, exDteCommand.Message, this.Text);            
                }
                finally
                {
                    Thread.Sleep(10);
                    // Solution.Close(true) saves the solution first, so the reference changes are
                    // persisted. It runs in finally, so the instance is left with no solution open
                    // before the next one is processed.
                    dte.Solution.Close(true);
                }
            }
            catch(Exception exDteObject)
            {
                // The outer catch reports failures to create the automation object or to reach it,
                // including exceptions raised while closing the solution.
                MessageBox.Show(this, exDteObject.Message, this.Text);            
            }
        }

        /// <summary>
        /// Shows the conversion dialog and then updates each chosen solution to the chosen version,
        /// using the assembly lists gathered at startup. Nothing happens when the dialog is not
        /// accepted with OK.
        /// </summary>
        private void ChangeProjectReferences()
        {
            ChangeReferences changeForm = new ChangeReferences();
            
            // The dialog offers only the versions whose common assembly folder was found. The name
            // lists for the other version would be empty.
            changeForm.EnableAR10References = this.arnet1CommonFilesInstalled;
            changeForm.EnableAR20References = this.arnet2CommonFilesInstalled;

            if(changeForm.ShowDialog(this) == DialogResult.OK)
            {
                // The dialog supplies both the target version and the list of solution paths.
                ChangeReferences.ActiveReportsVersion arVersion = changeForm.ARVersion;
                string[] solutions = changeForm.Solutions;
                Cursor oldCursor;
                switch(arVersion)
                {
                    case ChangeReferences.ActiveReportsVersion.AR10:
                        oldCursor = Cursor;
                        // The wait cursor covers the whole batch, and the finally puts the old
                        // cursor back even if the loop throws.
                        Cursor = Cursor.Current = Cursors.WaitCursor;
                        try
                        {
                            foreach(string solution in solutions)
                            {
                                // The solutions are processed one after another in the same DTE
                                // instance. A failure in one is shown and does not stop the rest.
                                UpdateSolutionProjectReferences71(solution, assembliesNamesArnet1, assembliesFullNamesArnet1);
                            }
                        }
                        finally
                        {
                            Cursor = Cursor.Current = oldCursor;
                        }
                        break;
                    case ChangeReferences.ActiveReportsVersion.AR20:
                        oldCursor = Cursor;
                        // The same handling as the AR10 case, using the version 2 name and path
                        // lists.
                        Cursor = Cursor.Current = Cursors.WaitCursor;
                        try
                        {
                            foreach(string solution in solutions)
                            {
                                UpdateSolutionProjectReferences71(solution, assembliesNamesArnet2, assembliesFullNamesArnet2);
                            }
                        }
                        finally
                        {
                            Cursor = Cursor.Current = oldCursor;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns true only when the first line of both the VB and the C# local project items
        /// .vsdir contains guid. Any position on that line counts.
        /// </summary>
        private bool CheckVSDIR(string regKeyPath, string guid)
        {
            // OpenSubKey returns null when the hive is absent, and the next line then throws
            // outside any try. CheckRegisteredPackage catches this through its own try.
            RegistryKey regHVSKey = Registry.LocalMachine.OpenSubKey(regKeyPath);
            // InstallDir is joined to the relative paths with no separator, so the value must end
            // in a backslash for the resulting file paths to be valid.
            string ideFolder = regHVSKey.GetValue(installDir) as string;

            int ind;
            string localProjectItems = ideFolder + vbLocalProjectItems + ARVSDir;

            string content;
            try
            {
                // Both the VB and the C# local project items .vsdir must name the guid. A file
                // that is missing or has no first line counts as "not set", the same as an absent
                // guid.
                StreamReader sr =  new StreamReader(localProjectItems);
                // When the file is empty, ReadLine returns null. LastIndexOf then throws, and the
                // catch returns false.
                content = sr.ReadLine();
                sr.Close();
                // The guid must appear on the first line of the file. Text on later lines is never
                // read.
                ind = content.LastIndexOf(guid);
                if(ind == -1)
                {
                    return false;
                }
            }
            catch(Exception exc)
            {
                return false;
            }
            try
            {
                // The C# file is checked only after the VB file passed. A failure in either one
                // returns false.
                localProjectItems = ideFolder + csharpLocalProjectItems + ARVSDir;
                StreamReader sr =  new StreamReader(localProjectItems);
                content = sr.ReadLine();
                sr.Close();
                ind = content.LastIndexOf(guid);
                if(ind == -1)
                {
                    return false;
                }
            }
            catch(Exception exc)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Four .vsdir files are patched: VB and C#, each for local and for web project items. Each
        /// one gets the template file beside it.
        /// </summary>
        private void ModifyActiveReportsVSDIR(string regKeyPath, string oldGuid, string newGuid)
        {
            // The InstallDir lookup here is outside any try, so a missing hive key or value throws
            // to RegisterDesigner, which shows the error. Each ModifyVSDIR call catches its own
            // errors, so one failed file does not stop the others.
            RegistryKey regHVSKey = Registry.LocalMachine.OpenSubKey(regKeyPath);
            string ideFolder = regHVSKey.GetValue(installDir) as string;

            //patch for VB.NET
            string vsdirPath = ideFolder + vbLocalProjectItems + ARVSDir;
            // Both the template and the .vsdir sit in the same project items folder.
            string localTemplate = ideFolder + vbLocalProjectItems + "New Report.rpx";
            ModifyVSDIR(vsdirPath, oldGuid, newGuid, localTemplate);

            vsdirPath = ideFolder + vbWebProjectItems + ARVSDir;
            string webTemplate = ideFolder + vbWebProjectItems + "New Report.rpx";
            ModifyVSDIR(vsdirPath, oldGuid, newGuid, webTemplate);

            //patch for C#
            vsdirPath = ideFolder + csharpLocalProjectItems + ARVSDir;
            localTemplate = ideFolder + csharpLocalProjectItems + "New Report.rpx";
            ModifyVSDIR(vsdirPath, oldGuid, newGuid, localTemplate);

            vsdirPath = ideFolder + csharpWebProjectItems + ARVSDir;
            webTemplate = ideFolder + csharpWebProjectItems + "New Report.rpx";
            ModifyVSDIR(vsdirPath, oldGuid, newGuid, webTemplate);
        }

        /// <summary>
        /// Makes sure the .vsdir at path and the template newReport exist, writing them from
        /// embedded resources when missing. It then replaces every oldGuid in the .vsdir with
        /// newGuid. A freshly written .vsdir is patched the same way, so it ends up naming the new
        /// guid if the embedded copy held the old one. Errors are shown in a message box and not
        /// rethrown.
        /// </summary>
        private void ModifyVSDIR(string path, string oldGuid, string newGuid, string newReport)
        {
            try
            {
                if(File.Exists(path) == false)
                {
                    // A missing .vsdir is created from the embedded copy before it is patched.
                    // FileMode.CreateNew would throw if the file existed, which the File.Exists
                    // check rules out.
                    Stream reader = Assembly.GetExecutingAssembly().GetManifestResourceStream("DataDynamics.ActiveReports.Resources.ActiveReports.vsdir");
                    // The buffer is sized to the whole resource, and a single Read fills it.
                    Byte[] buffer = new Byte[reader.Length];
                    reader.Read(buffer, 0, (int) reader.Length);
                    // The target folder is not created here. If it does not exist, the FileStream
                    // constructor throws and the catch shows the message.
                    FileStream fs = new FileStream(path, FileMode.CreateNew);
                    fs.Write(buffer, 0, buffer.Length);
                    fs.Close();
                    reader.Close();
                }
                // The "New Report.rpx" template goes next to each .vsdir. It is written only when
                // absent, so an existing template is never overwritten.
                if(File.Exists(newReport) == false)
                {
                    Stream newReporter = Assembly.GetExecutingAssembly().GetManifestResourceStream("DataDynamics.ActiveReports.Resources.New Report.rpx");
                    Byte[] newReportBuf = new Byte[newReporter.Length];
                    // The template is copied byte for byte, in the same way as the .vsdir.
                    newReporter.Read(newReportBuf, 0, (int) newReporter.Length);
                    FileStream fsNewReport = new FileStream(newReport, FileMode.CreateNew);
                    fsNewReport.Write(newReportBuf, 0, newReportBuf.Length);
                    fsNewReport.Close();
                    newReporter.Close();
                }
                StreamReader sr = new StreamReader(path);
                // The whole file is read into memory, and the reader is closed before the file is
                // rewritten.
                string content = sr.ReadToEnd();
                sr.Close();
                // The whole .vsdir is read, and the guid is swapped on every line. File.CreateText
                // truncates the file, so the changed text is written back whole.
                content = content.Replace(oldGuid, newGuid);
                // The file is written through a new text writer, so the text encoding on disk can
                // differ from the original one.
                StreamWriter sw = File.CreateText(path);
                sw.Write(content);
                sw.Close();
            }
            catch(Exception exc)
            {
                // The message names only the failure, not which of the four files was affected.
                MessageBox.Show(this, exc.Message, this.Text);            
            }
        }

        /// <summary>
        /// Returns empty when the editor key is missing, and null when the key has no string
        /// "Package" value. In both cases CompareTo in CheckRegisteredPackage is non-zero, because
        /// String.CompareTo(null) returns a positive number.
        /// </summary>
        private string FindEditorPackageGuidARNet1(string regKeyPath)
        {
            // The editor key's "Package" value names the package that owns the editor. It is
            // compared against the known package guids.
            RegistryKey parentKey = Registry.LocalMachine.OpenSubKey(regKeyPath + @"Editors\" + editorGuidARNet1);
            if(parentKey == null)
            {
                return string.Empty;
            }
            return parentKey.GetValue("Package") as string;
        }

        /// <summary>
        /// Identical to the version 1 lookup, using editorGuidARNet2.
        /// </summary>
        private string FindEditorPackageGuidARNet2(string regKeyPath)
        {
            RegistryKey parentKey = Registry.LocalMachine.OpenSubKey(regKeyPath + @"Editors\" + editorGuidARNet2);
            if(parentKey == null)
            {
                return string.Empty;
            }
            return parentKey.GetValue("Package") as string;
        }

        private void miOptions_Click(object sender, System.EventArgs e)
        {
            // The dialog starts with the current setting, so leaving it unchanged and pressing OK
            // has no effect.
            Options optionsForm = new Options();
            optionsForm.ExpSuffix = expSuffix;
            if(optionsForm.ShowDialog(this) == DialogResult.OK)
            {                
                // The hive is re-read only when the option actually changes.
                if(expSuffix != optionsForm.ExpSuffix)
                {
                    expSuffix = optionsForm.ExpSuffix;
                    // Only the registered flags and the label are refreshed. The installation tree
                    // and devenvPath keep the values from startup.
                    CheckRegisteredPackage();
                }
            }
        }

        private void btnswitch_Click(object sender, System.EventArgs e)
        {
            // This button is disabled in the constructor when nothing of version 1 was found.
            this.RegisterDesigner(ArVersion.Version1);
        }

        private void btnConvertProject_Click(object sender, System.EventArgs e)
        {
            // The toolbar button and the Tools menu item open the same conversion flow.
            this.ChangeProjectReferences();
        }

        private void btnSwitchAR2_Click(object sender, System.EventArgs e)
        {
            // Disabled in the constructor when nothing of version 2 was found.
            this.RegisterDesigner(ArVersion.Version2);
        }

        private void miChangeProjectReferences_Click(object sender, System.EventArgs e)
        {
            this.ChangeProjectReferences();
        }

        private void miRegisterDesigner_Click(object sender, System.EventArgs e)
        {
            // The context menu opens only on the two top nodes, so any node other than treeNodeAr1
            // here is treeNodeAr2.
            this.RegisterDesigner(installedTree.SelectedNode == treeNodeAr1 ? ArVersion.Version1 : ArVersion.Version2);
        }

        private void miUnregisterDesigner_Click(object sender, System.EventArgs e)
        {
            // The node selected in installedTree_MouseDown decides which version
            // UnregisterDesigner removes.
            this.UnregisterDesigner();
        }
    }
}
