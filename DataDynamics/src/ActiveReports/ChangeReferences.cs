/*
 * A dialog that collects solution file paths and a choice between two reference options, and
 * returns them through read-only properties. Paths reach the list in two ways: the context menu's
 * file picker, or files dragged onto the list. DragEnter decides whether a drop is accepted, and
 * DragDrop adds the matching paths. OK and Cancel close the form with the matching DialogResult.
 * The caller can disable either option through the write-only Enable properties before showing the
 * form, then read Solutions and ARVersion afterwards.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace DataDynamics.ActiveReports
{
	public class ChangeReferences : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listViewSolutions;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ColumnHeader solutionHeader;
		private System.Windows.Forms.Button bnOK;
		private System.Windows.Forms.Button bnCancel;
		private System.Windows.Forms.ContextMenu lvSolutionsContextMenu;
		private System.Windows.Forms.MenuItem miAddSolution;
		private System.Windows.Forms.MenuItem miRemoveSolution;
		private System.Windows.Forms.RadioButton rbAR20;
		private System.Windows.Forms.RadioButton rbAR10;
		private System.Windows.Forms.Label lblDescription;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ChangeReferences()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// InitializeComponent never assigns components, so it stays null and the null check
			// skips disposing it.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ChangeReferences));
			this.listViewSolutions = new System.Windows.Forms.ListView();
			this.solutionHeader = new System.Windows.Forms.ColumnHeader();
			this.lvSolutionsContextMenu = new System.Windows.Forms.ContextMenu();
			this.miAddSolution = new System.Windows.Forms.MenuItem();
			this.miRemoveSolution = new System.Windows.Forms.MenuItem();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rbAR20 = new System.Windows.Forms.RadioButton();
			this.rbAR10 = new System.Windows.Forms.RadioButton();
			this.bnOK = new System.Windows.Forms.Button();
			this.bnCancel = new System.Windows.Forms.Button();
			this.lblDescription = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// listViewSolutions
			// 
			this.listViewSolutions.AccessibleDescription = resources.GetString("listViewSolutions.AccessibleDescription");
			this.listViewSolutions.AccessibleName = resources.GetString("listViewSolutions.AccessibleName");
			this.listViewSolutions.Alignment = ((System.Windows.Forms.ListViewAlignment)(resources.GetObject("listViewSolutions.Alignment")));
			this.listViewSolutions.AllowDrop = true;
			this.listViewSolutions.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("listViewSolutions.Anchor")));
			this.listViewSolutions.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("listViewSolutions.BackgroundImage")));
			this.listViewSolutions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								this.solutionHeader});
			this.listViewSolutions.ContextMenu = this.lvSolutionsContextMenu;
			this.listViewSolutions.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("listViewSolutions.Dock")));
			this.listViewSolutions.Enabled = ((bool)(resources.GetObject("listViewSolutions.Enabled")));
			this.listViewSolutions.Font = ((System.Drawing.Font)(resources.GetObject("listViewSolutions.Font")));
			this.listViewSolutions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewSolutions.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("listViewSolutions.ImeMode")));
			this.listViewSolutions.LabelWrap = ((bool)(resources.GetObject("listViewSolutions.LabelWrap")));
			this.listViewSolutions.Location = ((System.Drawing.Point)(resources.GetObject("listViewSolutions.Location")));
			this.listViewSolutions.Name = "listViewSolutions";
			this.listViewSolutions.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("listViewSolutions.RightToLeft")));
			this.listViewSolutions.Size = ((System.Drawing.Size)(resources.GetObject("listViewSolutions.Size")));
			this.listViewSolutions.TabIndex = ((int)(resources.GetObject("listViewSolutions.TabIndex")));
			this.listViewSolutions.Text = resources.GetString("listViewSolutions.Text");
			this.listViewSolutions.View = System.Windows.Forms.View.Details;
			this.listViewSolutions.Visible = ((bool)(resources.GetObject("listViewSolutions.Visible")));
			this.listViewSolutions.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listViewSolutions_MouseDown);
			this.listViewSolutions.DragDrop += new System.Windows.Forms.DragEventHandler(this.listViewSolutions_DragDrop);
			this.listViewSolutions.DragEnter += new System.Windows.Forms.DragEventHandler(this.listViewSolutions_DragEnter);
			this.listViewSolutions.SelectedIndexChanged += new System.EventHandler(this.listViewSolutions_SelectedIndexChanged);
			// 
			// solutionHeader
			// 
			this.solutionHeader.Text = resources.GetString("solutionHeader.Text");
			this.solutionHeader.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("solutionHeader.TextAlign")));
			this.solutionHeader.Width = ((int)(resources.GetObject("solutionHeader.Width")));
			// 
			// lvSolutionsContextMenu
			// 
			this.lvSolutionsContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									miAddSolution,
																									miRemoveSolution});
			this.lvSolutionsContextMenu.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lvSolutionsContextMenu.RightToLeft")));
			// 
			// miAddSolution
			// 
			this.miAddSolution.Enabled = ((bool)(resources.GetObject("miAddSolution.Enabled")));
			this.miAddSolution.Index = 0;
			this.miAddSolution.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miAddSolution.Shortcut")));
			this.miAddSolution.ShowShortcut = ((bool)(resources.GetObject("miAddSolution.ShowShortcut")));
			this.miAddSolution.Text = resources.GetString("miAddSolution.Text");
			this.miAddSolution.Visible = ((bool)(resources.GetObject("miAddSolution.Visible")));
			this.miAddSolution.Click += new System.EventHandler(this.miAddSolution_Click);
			// 
			// miRemoveSolution
			// 
			this.miRemoveSolution.Enabled = ((bool)(resources.GetObject("miRemoveSolution.Enabled")));
			this.miRemoveSolution.Index = 1;
			this.miRemoveSolution.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miRemoveSolution.Shortcut")));
			this.miRemoveSolution.ShowShortcut = ((bool)(resources.GetObject("miRemoveSolution.ShowShortcut")));
			this.miRemoveSolution.Text = resources.GetString("miRemoveSolution.Text");
			this.miRemoveSolution.Visible = ((bool)(resources.GetObject("miRemoveSolution.Visible")));
			this.miRemoveSolution.Click += new System.EventHandler(this.miRemoveSolution_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.AccessibleDescription = resources.GetString("groupBox1.AccessibleDescription");
			this.groupBox1.AccessibleName = resources.GetString("groupBox1.AccessibleName");
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("groupBox1.Anchor")));
			this.groupBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBox1.BackgroundImage")));
			this.groupBox1.Controls.Add(this.rbAR20);
			this.groupBox1.Controls.Add(this.rbAR10);
			this.groupBox1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("groupBox1.Dock")));
			this.groupBox1.Enabled = ((bool)(resources.GetObject("groupBox1.Enabled")));
			this.groupBox1.Font = ((System.Drawing.Font)(resources.GetObject("groupBox1.Font")));
			this.groupBox1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("groupBox1.ImeMode")));
			this.groupBox1.Location = ((System.Drawing.Point)(resources.GetObject("groupBox1.Location")));
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("groupBox1.RightToLeft")));
			this.groupBox1.Size = ((System.Drawing.Size)(resources.GetObject("groupBox1.Size")));
			this.groupBox1.TabIndex = ((int)(resources.GetObject("groupBox1.TabIndex")));
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = resources.GetString("groupBox1.Text");
			this.groupBox1.Visible = ((bool)(resources.GetObject("groupBox1.Visible")));
			// 
			// rbAR20
			// 
			this.rbAR20.AccessibleDescription = resources.GetString("rbAR20.AccessibleDescription");
			this.rbAR20.AccessibleName = resources.GetString("rbAR20.AccessibleName");
			this.rbAR20.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("rbAR20.Anchor")));
			this.rbAR20.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("rbAR20.Appearance")));
			this.rbAR20.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rbAR20.BackgroundImage")));
			this.rbAR20.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("rbAR20.CheckAlign")));
			this.rbAR20.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("rbAR20.Dock")));
			this.rbAR20.Enabled = ((bool)(resources.GetObject("rbAR20.Enabled")));
			this.rbAR20.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("rbAR20.FlatStyle")));
			this.rbAR20.Font = ((System.Drawing.Font)(resources.GetObject("rbAR20.Font")));
			this.rbAR20.Image = ((System.Drawing.Image)(resources.GetObject("rbAR20.Image")));
			this.rbAR20.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("rbAR20.ImageAlign")));
			this.rbAR20.ImageIndex = ((int)(resources.GetObject("rbAR20.ImageIndex")));
			this.rbAR20.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("rbAR20.ImeMode")));
			this.rbAR20.Location = ((System.Drawing.Point)(resources.GetObject("rbAR20.Location")));
			this.rbAR20.Name = "rbAR20";
			this.rbAR20.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("rbAR20.RightToLeft")));
			this.rbAR20.Size = ((System.Drawing.Size)(resources.GetObject("rbAR20.Size")));
			this.rbAR20.TabIndex = ((int)(resources.GetObject("rbAR20.TabIndex")));
			this.rbAR20.Text = resources.GetString("rbAR20.Text");
			this.rbAR20.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("rbAR20.TextAlign")));
			this.rbAR20.Visible = ((bool)(resources.GetObject("rbAR20.Visible")));
			// 
			// rbAR10
			// 
			this.rbAR10.AccessibleDescription = resources.GetString("rbAR10.AccessibleDescription");
			this.rbAR10.AccessibleName = resources.GetString("rbAR10.AccessibleName");
			this.rbAR10.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("rbAR10.Anchor")));
			this.rbAR10.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("rbAR10.Appearance")));
			this.rbAR10.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rbAR10.BackgroundImage")));
			this.rbAR10.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("rbAR10.CheckAlign")));
			this.rbAR10.Checked = true;
			this.rbAR10.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("rbAR10.Dock")));
			this.rbAR10.Enabled = ((bool)(resources.GetObject("rbAR10.Enabled")));
			this.rbAR10.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("rbAR10.FlatStyle")));
			this.rbAR10.Font = ((System.Drawing.Font)(resources.GetObject("rbAR10.Font")));
			this.rbAR10.Image = ((System.Drawing.Image)(resources.GetObject("rbAR10.Image")));
			this.rbAR10.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("rbAR10.ImageAlign")));
			this.rbAR10.ImageIndex = ((int)(resources.GetObject("rbAR10.ImageIndex")));
			this.rbAR10.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("rbAR10.ImeMode")));
			this.rbAR10.Location = ((System.Drawing.Point)(resources.GetObject("rbAR10.Location")));
			this.rbAR10.Name = "rbAR10";
			this.rbAR10.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("rbAR10.RightToLeft")));
			this.rbAR10.Size = ((System.Drawing.Size)(resources.GetObject("rbAR10.Size")));
			this.rbAR10.TabIndex = ((int)(resources.GetObject("rbAR10.TabIndex")));
			this.rbAR10.TabStop = true;
			this.rbAR10.Text = resources.GetString("rbAR10.Text");
			this.rbAR10.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("rbAR10.TextAlign")));
			this.rbAR10.Visible = ((bool)(resources.GetObject("rbAR10.Visible")));
			// 
			// bnOK
			// 
			this.bnOK.AccessibleDescription = resources.GetString("bnOK.AccessibleDescription");
			this.bnOK.AccessibleName = resources.GetString("bnOK.AccessibleName");
			this.bnOK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("bnOK.Anchor")));
			this.bnOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("bnOK.BackgroundImage")));
			this.bnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bnOK.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("bnOK.Dock")));
			this.bnOK.Enabled = ((bool)(resources.GetObject("bnOK.Enabled")));
			this.bnOK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("bnOK.FlatStyle")));
			this.bnOK.Font = ((System.Drawing.Font)(resources.GetObject("bnOK.Font")));
			this.bnOK.Image = ((System.Drawing.Image)(resources.GetObject("bnOK.Image")));
			this.bnOK.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("bnOK.ImageAlign")));
			this.bnOK.ImageIndex = ((int)(resources.GetObject("bnOK.ImageIndex")));
			this.bnOK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("bnOK.ImeMode")));
			this.bnOK.Location = ((System.Drawing.Point)(resources.GetObject("bnOK.Location")));
			this.bnOK.Name = "bnOK";
			this.bnOK.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("bnOK.RightToLeft")));
			this.bnOK.Size = ((System.Drawing.Size)(resources.GetObject("bnOK.Size")));
			this.bnOK.TabIndex = ((int)(resources.GetObject("bnOK.TabIndex")));
			this.bnOK.Text = resources.GetString("bnOK.Text");
			this.bnOK.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("bnOK.TextAlign")));
			this.bnOK.Visible = ((bool)(resources.GetObject("bnOK.Visible")));
			// 
			// bnCancel
			// 
			this.bnCancel.AccessibleDescription = resources.GetString("bnCancel.AccessibleDescription");
			this.bnCancel.AccessibleName = resources.GetString("bnCancel.AccessibleName");
			this.bnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("bnCancel.Anchor")));
			this.bnCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("bnCancel.BackgroundImage")));
			this.bnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bnCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("bnCancel.Dock")));
			this.bnCancel.Enabled = ((bool)(resources.GetObject("bnCancel.Enabled")));
			this.bnCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("bnCancel.FlatStyle")));
			this.bnCancel.Font = ((System.Drawing.Font)(resources.GetObject("bnCancel.Font")));
			this.bnCancel.Image = ((System.Drawing.Image)(resources.GetObject("bnCancel.Image")));
			this.bnCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("bnCancel.ImageAlign")));
			this.bnCancel.ImageIndex = ((int)(resources.GetObject("bnCancel.ImageIndex")));
			this.bnCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("bnCancel.ImeMode")));
			this.bnCancel.Location = ((System.Drawing.Point)(resources.GetObject("bnCancel.Location")));
			this.bnCancel.Name = "bnCancel";
			this.bnCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("bnCancel.RightToLeft")));
			this.bnCancel.Size = ((System.Drawing.Size)(resources.GetObject("bnCancel.Size")));
			this.bnCancel.TabIndex = ((int)(resources.GetObject("bnCancel.TabIndex")));
			this.bnCancel.Text = resources.GetString("bnCancel.Text");
			this.bnCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("bnCancel.TextAlign")));
			this.bnCancel.Visible = ((bool)(resources.GetObject("bnCancel.Visible")));
			// 
			// lblDescription
			// 
			this.lblDescription.AccessibleDescription = resources.GetString("lblDescription.AccessibleDescription");
			this.lblDescription.AccessibleName = resources.GetString("lblDescription.AccessibleName");
			this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblDescription.Anchor")));
			this.lblDescription.AutoSize = ((bool)(resources.GetObject("lblDescription.AutoSize")));
			this.lblDescription.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblDescription.Dock")));
			this.lblDescription.Enabled = ((bool)(resources.GetObject("lblDescription.Enabled")));
			this.lblDescription.Font = ((System.Drawing.Font)(resources.GetObject("lblDescription.Font")));
			this.lblDescription.Image = ((System.Drawing.Image)(resources.GetObject("lblDescription.Image")));
			this.lblDescription.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblDescription.ImageAlign")));
			this.lblDescription.ImageIndex = ((int)(resources.GetObject("lblDescription.ImageIndex")));
			this.lblDescription.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblDescription.ImeMode")));
			this.lblDescription.Location = ((System.Drawing.Point)(resources.GetObject("lblDescription.Location")));
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblDescription.RightToLeft")));
			this.lblDescription.Size = ((System.Drawing.Size)(resources.GetObject("lblDescription.Size")));
			this.lblDescription.TabIndex = ((int)(resources.GetObject("lblDescription.TabIndex")));
			this.lblDescription.Text = resources.GetString("lblDescription.Text");
			this.lblDescription.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblDescription.TextAlign")));
			this.lblDescription.Visible = ((bool)(resources.GetObject("lblDescription.Visible")));
			// 
			// ChangeReferences
			// 
			this.AcceptButton = this.bnOK;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.bnCancel;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.bnCancel);
			this.Controls.Add(this.bnOK);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.listViewSolutions);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "ChangeReferences";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Paths are returned in list order in a new array, which is empty when nothing is listed.
		/// </summary>
		public string[] Solutions
		{
			get
			{
				int count = listViewSolutions.Items.Count;
				string[] items = new string[count];
				for(int i = 0; i < count; i++)
				{
					ListViewItem item = listViewSolutions.Items[i];
					items[i] = item.Text;
				}
				return items;
			}
		}

		public enum ActiveReportsVersion
		{
			/// <summary>
			/// None is returned only when neither radio button is checked.
			/// </summary>
			None = 0,
			/// <summary>
			/// The nonzero values start at 1, so a default-initialized value reads as None.
			/// </summary>
			AR10 = 1,
			AR20 = 2
		}

		public ActiveReportsVersion ARVersion
		{
			get
			{
				// AR10 is tested first and starts checked. Disabling a button does not clear
				// Checked, so a disabled but checked option is still returned.
				if(rbAR10.Checked)
					return ActiveReportsVersion.AR10;
				else if(rbAR20.Checked)
					return ActiveReportsVersion.AR20;
				else
					return ActiveReportsVersion.None;
			}
		}

		/// <summary>
		/// Write-only, and nothing in this class reads the value back.
		/// </summary>
		public bool EnableAR10References
		{
			set
			{
				rbAR10.Enabled = value;
			}
		}

		public bool EnableAR20References
		{
			set
			{
				rbAR20.Enabled = value;
			}
		}

		private void miAddSolution_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = "Solutions|*.sln";
			ofd.FilterIndex = 0;
			if(ofd.ShowDialog(this) == DialogResult.OK)
			{
				// Each accepted pick adds one path, even if it is already listed, and turns OK on.
				listViewSolutions.Items.Add(ofd.FileName);
				this.bnOK.Enabled = true;
			}
		}

		private void miRemoveSolution_Click(object sender, System.EventArgs e)
		{
			if(listViewSolutions.SelectedItems.Count > 0)
			{
				foreach(ListViewItem item in listViewSolutions.SelectedItems)
				{
					listViewSolutions.Items.Remove(item);
				}
			}
		}

		private void listViewSolutions_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// This runs on mouse-down, before the context menu opens, so Remove's state always
			// matches the click that opens it.
			if(e.Button == MouseButtons.Right)
			{
				ListViewItem item = this.listViewSolutions.GetItemAt(e.X, e.Y);
				if(item != null)
				{
					// MultiSelect is left at its default here, so earlier selections remain
					// selected and Remove deletes them together with this item.
					item.Selected = true;
					this.miRemoveSolution.Enabled = true;
				}
				else
				{
					// A right-click on empty space leaves nothing to remove, so Remove is greyed
					// out.
					this.miRemoveSolution.Enabled = false;
				}
			}
		}

		private void listViewSolutions_DragDrop(object sender, DragEventArgs e)
		{
			if(e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
				foreach(string fileName in files)
				{
					// The match is case-sensitive, so "A.SLN" is skipped. Duplicates are not
					// filtered.
					if(fileName.EndsWith(".sln"))
						this.listViewSolutions.Items.Add(fileName);
				}
				// If the drop added nothing but the list already held items, OK stays enabled.
				this.bnOK.Enabled = this.listViewSolutions.Items.Count > 0;
				// Copy tells the drag source that the files were taken by copying them, not by
				// moving them.
				e.Effect = DragDropEffects.Copy;
			}
		}

		private void listViewSolutions_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Refuse the drop unless at least one .sln file is present. On drop, only the .sln
			// entries are added.
			e.Effect = DragDropEffects.None;
			if(e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				// The FileDrop format holds the full paths of the dragged files as a string array,
				// which is checked here for a .sln entry.
				string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
				bool contains = false;
				foreach(string fileName in files)
				{
					if(fileName.EndsWith(".sln"))
					{
						contains = true;
						break;
					}
				}
				if(contains)
					e.Effect = DragDropEffects.Copy;
			}
		}

		private void listViewSolutions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// OK depends on whether any solution is listed, not on whether one is selected.
			if(this.listViewSolutions.Items.Count > 0)
			{
				this.bnOK.Enabled = true;
			}
			else
			{
				this.bnOK.Enabled = false;
			}
		}
	}
}
