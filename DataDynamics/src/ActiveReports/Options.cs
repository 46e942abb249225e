/*
 * Wraps a single check box in a modal dialog, and a caller reads or presets its state through
 * ExpSuffix. OK returns DialogResult.OK, while Cancel or Escape returns DialogResult.Cancel, so
 * the caller can tell whether to take the new value.
 */
using System;
using System.Windows.Forms;

namespace DataDynamics.ActiveReports
{
    /// <summary>
    /// Chooses the Visual Studio hive that the checks and the switch work on: the normal one (7.1)
    /// or the experimental one (7.1Exp).
    /// </summary>
    public class Options : System.Windows.Forms.Form
    {
        private System.Windows.Forms.CheckBox chkExpSuffix;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.ComponentModel.Container components = null;

        public Options()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set this before ShowDialog to show the current choice. ShowDialog does not dispose the
        /// form, so the check box's state can still be read after the dialog closes.
        /// </summary>
        public bool ExpSuffix
        {
            get { return chkExpSuffix.Checked; }
            set { chkExpSuffix.Checked = value; }
        }

        protected override void Dispose( bool disposing )
        {
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Designer generated code
        private void InitializeComponent()
        {
            this.chkExpSuffix = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // chkExpSuffix
            // 
            this.chkExpSuffix.Location = new System.Drawing.Point(16, 16);
            this.chkExpSuffix.Name = "chkExpSuffix";
            this.chkExpSuffix.Size = new System.Drawing.Size(264, 24);
            this.chkExpSuffix.TabIndex = 0;
            this.chkExpSuffix.Text = "Use the experimental hive (7.1Exp)";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(120, 56);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(205, 56);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // Options
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(296, 88);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                           this.btnCancel,
                                                                           this.btnOK,
                                                                           this.chkExpSuffix});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Options";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
