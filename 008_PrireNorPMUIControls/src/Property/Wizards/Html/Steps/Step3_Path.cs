/*
 * A wizard page where the user picks a target folder, by typing into utePath or browsing with a
 * folder dialog, and which checks the folder when the wizard finishes. On Finish the text box
 * value is taken as the path. An empty or malformed path, or a folder that cannot be created,
 * shows a message and cancels the finish, while a missing folder is created. If the folder exists
 * and holds a file named default.htm, the user must answer Yes or the finish is cancelled.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PrireNor.PM.UI.Controls.Common;
using Vision.Forms.Wizard.SequentialWizard;
using PrireNor.PM.Resources.UI.Controls;
using System.ComponentModel;

namespace PrireNor.PM.UI.Controls.Property.Wizards.Html.Steps
{
    public class Step3_Path : CtrlSequentialWizardPage
    {
        #region Properties

        /// <summary>
        /// Overwritten from utePath on Finish, so after validation it matches the text box.
        /// </summary>
        private string directoryPath;

        public string DirectoryPath
        {
            get
            {
                return directoryPath;
            }
            set
            {
                // Keeps the field, the text box and the dialog's starting folder in step when the
                // path is set from code.
                directoryPath = value;
                utePath.Text = directoryPath;
                folderBrowserDialog.SelectedPath = directoryPath;
            }
        }
        #endregion Parameters

        #region Constructors

        public Step3_Path()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Events

        private void btnPath_Click(object sender, EventArgs e)
        {
            // A cancelled dialog changes nothing.
            if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                DirectoryInfo directory = new DirectoryInfo(folderBrowserDialog.SelectedPath);
                // Only an existing folder is accepted. FullName stores its absolute path in both
                // the field and the text box.
                if (directory.Exists)
                {
                    directoryPath = directory.FullName;
                    utePath.Text = directoryPath;
                }
            }
        }

        /// <summary>
        /// Raises the Validating Finish event, indicating the current form is being left.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Parameters.</param>
        public override void OnValidateFinish(object sender, CancelEventArgs e)
        {
            base.OnValidateFinish(sender, e);

            // The text box is the value that counts, so a path typed by hand replaces one picked
            // with the browser.
            directoryPath = utePath.Text;
            if (string.IsNullOrEmpty(directoryPath))
            {
                // Null and "" are both refused before any file-system call.
                RefusePath(e, Messages.Wizard_PathEmpty);
                return;
            }

            DirectoryInfo directory;
            try
            {
                // The DirectoryInfo constructor can throw for malformed paths. Any such exception
                // is reported as a path error.
                directory = new DirectoryInfo(directoryPath);
            }
            catch (Exception)
            {
                RefusePath(e, Messages.Step3_FilePath_PathError);
                return;
            }
            if (!directory.Exists)
            {
                try
                {
                    // If creation fails, RefusePath cancels the finish. No return is needed
                    // because the method ends after this branch.
                    directory.Create();
                }
                catch (Exception)
                {
                    RefusePath(e, Messages.Step3_FilePath_PathError);
                }
            }
            else
            {
                // Example: a folder with 0 files and 2 subfolders gives countSum 2, so the search
                // runs, finds no files and shows no prompt. An empty folder skips the search.
                int countFiles = directory.GetFiles().Length;
                int countDirectories = directory.GetDirectories().Length;
                int countSum = countFiles + countDirectories;

                if (countSum > 0)
                {
                    foreach (FileInfo file in directory.GetFiles())
                    {
                        // String == compares ordinally and case-sensitively, so a file named
                        // DEFAULT.HTM does not trigger the prompt.
                        if (file.Name == "default.htm")
                        {
                            FrmMessageBox frm = new FrmMessageBox(this,
                                string.Format(PrireNor.PM.Resources.UI.Messages.Step3_Path_FolderExists, directory.Name), PrireNor.PM.Resources.UI.Messages.ApplicationTitle,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Information,
                                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            // Any answer other than Yes keeps the wizard on this page.
                            if (frm.ShowDialog() != DialogResult.Yes)
                            {
                                e.Cancel = true;
                                return;
                            }

                            // After Yes, the search stops at the first match and the finish goes
                            // ahead.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tells the user why the folder cannot be used, and keeps the wizard on this page.
        /// </summary>
        private void RefusePath(CancelEventArgs e, string message)
        {
            // Shows the message with a single OK button, then sets e.Cancel so the wizard does not
            // leave the page.
            FrmMessageBox frm = new FrmMessageBox(this,
                message, PrireNor.PM.Resources.UI.Messages.ApplicationTitle,
                MessageBoxButtons.OK, MessageBoxIcon.Information,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            frm.ShowDialog();
            e.Cancel = true;
        }

        #endregion Events

        #region Windows Forms Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit Dispose.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Step3_Path));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.ulPath = new Infragistics.Win.Misc.UltraLabel();
            this.utePath = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.btnPath = new DevComponents.DotNetBar.ButtonX();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.pnlPageContents.SuspendLayout();
            this.tpPageContents.SuspendLayout();
            this.tpMoreInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.utePath)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlPageContents
            // 
            resources.ApplyResources(this.pnlPageContents, "pnlPageContents");
            this.pnlPageContents.Controls.Add(this.btnPath);
            this.pnlPageContents.Controls.Add(this.utePath);
            this.pnlPageContents.Controls.Add(this.ulPath);
            this.pnlPageContents.Style.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlPageContents.Style.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlPageContents.Style.BackColorGradientAngle = 90;
            this.pnlPageContents.Style.BorderBottomWidth = 1;
            this.pnlPageContents.Style.BorderLeftWidth = 1;
            this.pnlPageContents.Style.BorderRightWidth = 1;
            this.pnlPageContents.Style.BorderTopWidth = 1;
            this.pnlPageContents.Style.Class = "";
            this.pnlPageContents.Style.CornerDiameter = 4;
            this.pnlPageContents.Style.CornerType = DevComponents.DotNetBar.eCornerType.Diagonal;
            this.pnlPageContents.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.pnlPageContents.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlPageContents.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.pnlPageContents.StyleMouseDown.Class = "";
            this.pnlPageContents.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.pnlPageContents.StyleMouseOver.Class = "";
            this.pnlPageContents.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.pnlMoreInfo.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlMoreInfo.Style.BackColor1.Alpha = ((byte)(0));
            this.pnlMoreInfo.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.Style.BackColor2.Alpha = ((byte)(0));
            this.pnlMoreInfo.Style.BackColor2.Color = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.MiddleRight;
            this.pnlMoreInfo.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.pnlMoreInfo.Style.CornerType = DevComponents.DotNetBar.eCornerType.Diagonal;
            this.pnlMoreInfo.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlMoreInfo.Style.GradientAngle = 90;
            // 
            // ulPath
            // 
            appearance1.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.DocumentationWizard;
            appearance1.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance1.ImageVAlign = Infragistics.Win.VAlign.Middle;
            this.ulPath.Appearance = appearance1;
            resources.ApplyResources(this.ulPath, "ulPath");
            this.ulPath.Name = "ulPath";
            // 
            // utePath
            // 
            resources.ApplyResources(this.utePath, "utePath");
            this.utePath.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.utePath.Name = "utePath";
            // 
            // btnPath
            // 
            this.btnPath.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnPath, "btnPath");
            this.btnPath.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnPath.Name = "btnPath";
            this.btnPath.Click += new System.EventHandler(this.btnPath_Click);
            // 
            // folderBrowserDialog
            // 
            resources.ApplyResources(this.folderBrowserDialog, "folderBrowserDialog");
            // 
            // Step3_Path
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.EnabledBack = true;
            this.EnabledCancel = true;
            this.EnabledFinish = true;
            this.Name = "Step3_Path";
            this.pnlPageContents.ResumeLayout(false);
            this.pnlPageContents.PerformLayout();
            this.tpPageContents.ResumeLayout(false);
            this.tpMoreInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.utePath)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Fields

        private Infragistics.Win.Misc.UltraLabel ulPath;
        private DevComponents.DotNetBar.ButtonX btnPath;
        /// <summary>
        /// Its Text is the path that OnValidateFinish validates.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraTextEditor utePath;
        private FolderBrowserDialog folderBrowserDialog;

        #endregion Fields
    }
}
