namespace PrireNor.PM.UI.Controls.CustomProperties
{
    partial class AttachmentProperty
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttachmentProperty));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.btnAddAttach = new DevComponents.DotNetBar.ButtonX();
            this.btnDeleteAttach = new DevComponents.DotNetBar.ButtonX();
            this.ulvFiles = new Infragistics.Win.UltraWinListView.UltraListView();
            this.openFile = new System.Windows.Forms.OpenFileDialog();
            this.chkRelativeUrl = new DevComponents.DotNetBar.Controls.CheckBoxX();
            ((System.ComponentModel.ISupportInitialize)(this.ulvFiles)).BeginInit();
            this.SuspendLayout();
            // 
            // btnAddAttach
            // 
            resources.ApplyResources(this.btnAddAttach, "btnAddAttach");
            this.btnAddAttach.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAddAttach.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnAddAttach.Image = ((System.Drawing.Image)(resources.GetObject("btnAddAttach.Image")));
            this.btnAddAttach.Name = "btnAddAttach";
            this.btnAddAttach.Click += new System.EventHandler(this.btnAddAttach_Click);
            // 
            // btnDeleteAttach
            // 
            resources.ApplyResources(this.btnDeleteAttach, "btnDeleteAttach");
            this.btnDeleteAttach.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDeleteAttach.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnDeleteAttach.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteAttach.Image")));
            this.btnDeleteAttach.Name = "btnDeleteAttach";
            this.btnDeleteAttach.Click += new System.EventHandler(this.btnDeleteAttach_Click);
            // 
            // ulvFiles
            // 
            resources.ApplyResources(this.ulvFiles, "ulvFiles");
            appearance1.BorderAlpha = Infragistics.Win.Alpha.Opaque;
            resources.ApplyResources(appearance1, "appearance1");
            this.ulvFiles.ItemSettings.ActiveAppearance = appearance1;
            this.ulvFiles.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this.ulvFiles.ItemSettings.SelectionType = Infragistics.Win.UltraWinListView.SelectionType.Extended;
            this.ulvFiles.Name = "ulvFiles";
            this.ulvFiles.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
            this.ulvFiles.ViewSettingsList.MultiColumn = false;
            this.ulvFiles.ItemDoubleClick += new Infragistics.Win.UltraWinListView.ItemDoubleClickEventHandler(this.ulvFiles_ItemDoubleClick);
            this.ulvFiles.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ulvFiles_MouseUp);
            // 
            // openFile
            // 
            resources.ApplyResources(this.openFile, "openFile");
            this.openFile.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_FileOk);
            // 
            // chkRelativeUrl
            // 
            resources.ApplyResources(this.chkRelativeUrl, "chkRelativeUrl");
            this.chkRelativeUrl.BackgroundStyle.Class = "";
            this.chkRelativeUrl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Rectangular;
            this.chkRelativeUrl.Name = "chkRelativeUrl";
            this.chkRelativeUrl.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkRelativeUrl.CheckedChanged += new System.EventHandler(this.chkRelativeUrl_CheckedChanged);
            // 
            // AttachmentProperty
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.chkRelativeUrl);
            this.Controls.Add(this.btnAddAttach);
            this.Controls.Add(this.btnDeleteAttach);
            this.Controls.Add(this.ulvFiles);
            this.MinimumSize = new System.Drawing.Size(0, 22);
            this.Name = "AttachmentProperty";
            ((System.ComponentModel.ISupportInitialize)(this.ulvFiles)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.ButtonX btnDeleteAttach;
        private DevComponents.DotNetBar.ButtonX btnAddAttach;
        private Infragistics.Win.UltraWinListView.UltraListView ulvFiles;
        private System.Windows.Forms.OpenFileDialog openFile;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkRelativeUrl;
    }
}
