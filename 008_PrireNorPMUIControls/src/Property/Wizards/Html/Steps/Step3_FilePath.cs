/*
 * Implements a wizard page where the user picks an output file path and a landscape or portrait
 * diagram orientation. The path lives in a text editor and is copied into a field, a save dialog
 * and an info label whenever the FilePath setter runs, the browse dialog returns OK, or a key is
 * released in the editor. Two radio-style check boxes are kept opposite by their CheckedChanged
 * handlers, and DiagramOrientation maps them to fixed strings. When the wizard validates
 * finishing, OnValidateFinish rejects empty or unparsable paths, asks before overwriting an
 * existing file and creates a missing target folder, cancelling the step on any refusal.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Vision.Forms.Wizard.SequentialWizard;
using System.IO;
using System.Windows.Forms;
using PrireNor.PM.Resources.Documentation.Generation;
using PrireNor.PM.Resources;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Properties;

namespace PrireNor.PM.UI.Controls.Property.Wizards.Html.Steps
{
    /// <summary>
    /// Sequential wizard page whose state lives in the designer controls, so its properties can be
    /// used only after the constructor has run InitializeComponent.
    /// </summary>
    public class Step3_FilePath : CtrlSequentialWizardPage
    {
        #region - Constants -

        /// <summary>
        /// Values returned by DiagramOrientation and matched by its setter; the captions the user
        /// sees come from localized messages, so these strings stay the same in every language.
        /// </summary>
        private const string LandscapeOrientation = "Landscape";
        private const string PortraitOrientation = "Portrait";

        #endregion
        #region - Variables -

        /// <summary>
        /// Copy of the path taken from the setter, the save dialog or the editor; OnValidateFinish
        /// refreshes it from the editor before checking it.
        /// </summary>
        string filePath;
        private System.ComponentModel.IContainer components;
        private Infragistics.Win.Misc.UltraLabel ulPath;
        private DevComponents.DotNetBar.ButtonX btnPath;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor utePath;
        private FolderBrowserDialog folderBrowserDialog;
        private SaveFileDialog saveFileDialog1;
        private Infragistics.Win.Misc.UltraLabel ulInfo;
        private Infragistics.Win.Misc.UltraLabel ulDiagramOrientation;
        private DevComponents.DotNetBar.PanelEx pnlLandscape;
        private DevComponents.DotNetBar.PanelEx pnlPortrait;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkLandscape;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkPortrait;
        private PictureBox pbPortrait;
        private PictureBox pbLandscape;
        #endregion
        #region - Properties -
        /// <summary>
        /// Property that indicates where the file will be saved
        /// </summary>
        public string FilePath
        {
            // Reads the editor rather than the filePath field, so the value is whatever is
            // currently typed.
            get { return utePath.Text; }
            set
            {
                //Update web path
                filePath = value;
                utePath.Text = filePath;

                //Set the initial directory to open the SaveDialog
                saveFileDialog1.InitialDirectory = System.IO.Path.GetDirectoryName(filePath);
                saveFileDialog1.FileName = Path.GetFileName(filePath);

                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
                // A single & in a label is taken by Windows Forms as a mnemonic prefix, so "R&D"
                // would show as an underlined D; doubled to "R&&D" it shows a literal ampersand.
                if (fileNameWithoutExtension.Contains("&"))
                {
                    //Reemplazando el & por & & para que no se subrraye
                    fileNameWithoutExtension = fileNameWithoutExtension.Replace("&", "&&");
                }

                //Update info
                ulInfo.Text = String.Format(PrireNor.PM.Resources.UI.Controls.Messages.Step3_FilePath_Message,
                    fileNameWithoutExtension, PrireNor.PM.Resources.UI.Controls.Messages.Step3_FilePath_Files);
            }
        }

        /// <summary>
        /// Property that indicates the file extension
        /// </summary>
        public string FileExtension
        {
            // Write-only; the value goes straight to the save dialog, so it must use that dialog's
            // filter syntax of description and pattern pairs separated by '|', such as "HTML
            // files|*.htm".
            set
            {
                //Set the filter
                saveFileDialog1.Filter = value;
            }
        }

        /// <summary>
        /// Property that indicates the orientation. 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DiagramOrientation
        {
            get
            {
                // Computed from the check boxes on each read, so it matches what is shown.
                return GetDiagramOrientation();
            }
            set
            {
                UpdateDiagramOrientationRadios(value);
            }
        }
        #endregion
        #region - Constructors -
        public Step3_FilePath()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which creates the check boxes and applies the
            // designer resource texts that this call replaces with localized captions.
            InitializeRadiosOrientation();
        }

        #endregion
        #region - Events -

        /// <summary>
        /// Initializes the language of the radio
        /// </summary>
        private void InitializeRadiosOrientation()
        {
            chkLandscape.Text = PrireNor.PM.Resources.Documentation.Generation.Messages.LandscapeOrientation;
            chkPortrait.Text = PrireNor.PM.Resources.Documentation.Generation.Messages.PortraitOrientation;
        }

        /// <summary>
        /// Returns the selected orientation
        /// </summary>
        private string GetDiagramOrientation()
        {
            // Only the landscape box is tested, so any state where it is unchecked reports
            // portrait.
            return chkLandscape.Checked ? LandscapeOrientation : PortraitOrientation;
        }

        /// <summary>
        /// Update the radios 
        /// </summary>
        private void UpdateDiagramOrientationRadios(string dataValue)
        {
            // Both boxes are cleared first; each assignment also runs the CheckedChanged handlers,
            // which set the other box to the opposite value, so the last assignment decides the
            // result.
            chkLandscape.Checked = false;
            chkPortrait.Checked = false;
            
            // Case-sensitive comparison: any other value, including null, an empty string or
            // "landscape", falls through to portrait.
            if (dataValue == LandscapeOrientation)
            {
                chkLandscape.Checked = true;
                return;
            }

            chkPortrait.Checked = true;

        }

        /// <summary>
        /// Method that is called when the button is pressed
        /// </summary>
        private void btnPath_Click(object sender, EventArgs e)
        {
            //Open the SaveFileDialog and if ok, update the path
            if (saveFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                // Only an OK result changes anything; cancelling the dialog keeps the current path
                // and label.
                filePath = saveFileDialog1.FileName;

                //Update web path
                utePath.Text = filePath;

                //Update info
                ulInfo.Text = String.Format(PrireNor.PM.Resources.UI.Controls.Messages.Step3_FilePath_Message,
                    System.IO.Path.GetFileNameWithoutExtension(filePath), 
                    PrireNor.PM.Resources.UI.Controls.Messages.Step3_FilePath_Files);
            }
        }

        /// <summary>
        /// Method that is called when the text changed
        /// </summary>
        private void utePath_KeyUp(object sender, KeyEventArgs e)
        {
            // Runs on each key release, so the dialog file name and the info label follow the text
            // as it is typed; the whole text, folder included, goes into FileName.
            filePath = utePath.Text;
            saveFileDialog1.FileName = filePath;

            //Update info
            ulInfo.Text = String.Format(PrireNor.PM.Resources.UI.Controls.Messages.Step3_FilePath_Message,
                System.IO.Path.GetFileNameWithoutExtension(filePath),
                PrireNor.PM.Resources.UI.Controls.Messages.Step3_FilePath_Files);
        }

        /// <summary>
        /// Method called when validating execution of step
        /// </summary>
        public override void OnValidateFinish(object sender, CancelEventArgs e)
        {
            // The base validation runs first; this method only ever sets Cancel to true, so a
            // cancellation from the base is kept.
            base.OnValidateFinish(sender, e);

            //Get  filepath
            this.filePath = this.utePath.Text;
            string fileName;

            //Validate file path
            if (string.IsNullOrEmpty(this.filePath))
            {
                RefuseFilePath(e, PrireNor.PM.Resources.UI.Controls.Messages.Step3_FilePath_FileEmpty);
            }
            else
            {
                // Get file and paths
                FileInfo fi;
                try
                {
                    // The FileInfo constructor throws for paths it cannot parse, such as ones with
                    // invalid characters or an unsupported format; that is reported as a file
                    // error and ends validation.
                    fi = new FileInfo(this.filePath);
                }
                catch (Exception )
                {
                    RefuseFilePath(e, PrireNor.PM.Resources.UI.Controls.Messages.Step3_FilePath_FilesError);
                    return;
                }

                // An existing file needs explicit confirmation; any answer but Yes keeps the
                // wizard on this page.
                if (fi.Exists) 
                {
                    fileName = fi.Name;
                    if (fileName.Contains("&"))
                    {
                        //Reemplazando el & por & & para que no se subrraye
                        fileName = fileName.Replace("&", "&&");
                    }
                    FrmMessageBox frmMessageBox = new FrmMessageBox(this, 
                        String.Format(PrireNor.PM.Resources.UI.Messages.Step3_filePath_FileExists, fileName),
                        PrireNor.PM.Resources.UI.Messages.ApplicationTitle,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly
                        );

                    if (frmMessageBox.ShowDialog() != DialogResult.Yes)
                        e.Cancel = true;
                }
                else
                {
                    // For a new file the parent folder is taken from the full path and created
                    // here if missing, so it exists once validation succeeds; a failed create
                    // cancels the step.
                    DirectoryInfo di = new DirectoryInfo(Path.GetDirectoryName(fi.FullName));

                    if (!di.Exists) 
                    {
                        try
                        {
                            di.Create();
                        }
                        catch (Exception ) 
                        {
                            RefuseFilePath(e, PrireNor.PM.Resources.UI.Controls.Messages.Step3_FilePath_FilesError);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tells the user why the typed path cannot be used, and keeps the wizard on this page.
        /// </summary>
        private void RefuseFilePath(CancelEventArgs e, string message)
        {
            FrmMessageBox frmMessageBox = new FrmMessageBox(this, message,
                PrireNor.PM.Resources.UI.Messages.ApplicationTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk,
                MessageBoxDefaultButton.Button1,
                MessageBoxOptions.DefaultDesktopOnly
                );
            frmMessageBox.ShowDialog();

            // Setting Cancel keeps the wizard on this page; the message box is modal, so the user
            // has dismissed it by this point.
            e.Cancel = true;
        }

        /// <summary>
        /// Handles the CheckedChanged event of the chkPortrait control.
        /// </summary>
        private void OnPortraitCheckedChanged(object sender, EventArgs e)
        {
            // Sets the landscape box to the opposite of portrait; its own handler then sets
            // portrait back to the same value, so the pair settles with exactly one box checked.
            this.chkLandscape.Checked = !this.chkPortrait.Checked;
        }

        /// <summary>
        ///  Handles the CheckedChanged event of the chkLandscape control.
        /// </summary>
        private void OnLandscapeCheckedChanged(object sender, EventArgs e)
        {
            this.chkPortrait.Checked = !this.chkLandscape.Checked;
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The component container is released only on an explicit dispose; base.Dispose runs
            // in every case.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Step3_FilePath));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            ulPath = new Infragistics.Win.Misc.UltraLabel();
            utePath = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            btnPath = new DevComponents.DotNetBar.ButtonX();
            folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            ulInfo = new Infragistics.Win.Misc.UltraLabel();
            ulDiagramOrientation = new Infragistics.Win.Misc.UltraLabel();
            pnlPortrait = new DevComponents.DotNetBar.PanelEx();
            pnlLandscape = new DevComponents.DotNetBar.PanelEx();
            chkPortrait = new DevComponents.DotNetBar.Controls.CheckBoxX();
            chkLandscape = new DevComponents.DotNetBar.Controls.CheckBoxX();
            pbPortrait = new System.Windows.Forms.PictureBox();
            pbLandscape = new System.Windows.Forms.PictureBox();
            this.pnlPageContents.SuspendLayout();
            this.tpPageContents.SuspendLayout();
            this.tpMoreInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.utePath)).BeginInit();
            this.pnlPortrait.SuspendLayout();
            this.pnlLandscape.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbPortrait)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLandscape)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlPageContents
            // 
            resources.ApplyResources(this.pnlPageContents, "pnlPageContents");
            this.pnlPageContents.Controls.Add(this.chkLandscape);
            this.pnlPageContents.Controls.Add(this.chkPortrait);
            this.pnlPageContents.Controls.Add(this.pnlLandscape);
            this.pnlPageContents.Controls.Add(this.pnlPortrait);
            this.pnlPageContents.Controls.Add(this.ulDiagramOrientation);
            this.pnlPageContents.Controls.Add(this.ulInfo);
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
            this.pnlPageContents.Style.CornerDiameter = 4;
            this.pnlPageContents.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlPageContents.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.pnlPageContents.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.pnlPageContents.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.pnlPageContents.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.pnlPageContents.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // pnlMoreInfo
            // 
            resources.ApplyResources(this.pnlMoreInfo, "pnlMoreInfo");
            // 
            // 
            // 
            this.pnlMoreInfo.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlMoreInfo.Style.BackColor1.Alpha = ((byte)(0));
            this.pnlMoreInfo.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.Style.BackColor2.Alpha = ((byte)(0));
            this.pnlMoreInfo.Style.BackColor2.Color = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Tile;
            this.pnlMoreInfo.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.pnlMoreInfo.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlMoreInfo.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.pnlMoreInfo.Style.GradientAngle = 90;
            // 
            // ErrorProviderInfo
            // 
            resources.ApplyResources(this.ErrorProviderInfo, "ErrorProviderInfo");
            // 
            // ulPath
            // 
            resources.ApplyResources(appearance1, "appearance1");
            this.ulPath.Appearance = appearance1;
            resources.ApplyResources(this.ulPath, "ulPath");
            this.ulPath.Name = "ulPath";
            // 
            // utePath
            // 
            resources.ApplyResources(this.utePath, "utePath");
            this.utePath.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.utePath.Name = "utePath";
            this.utePath.KeyUp += new System.Windows.Forms.KeyEventHandler(this.utePath_KeyUp);
            // 
            // btnPath
            // 
            this.btnPath.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnPath, "btnPath");
            this.btnPath.ColorTable = DevComponents.DotNetBar.eButtonColor.Magenta;
            this.btnPath.Name = "btnPath";
            this.btnPath.Click += new System.EventHandler(this.btnPath_Click);
            // 
            // saveFileDialog1
            // 
            resources.ApplyResources(this.saveFileDialog1, "saveFileDialog1");
            // 
            // ulInfo
            // 
            resources.ApplyResources(this.ulInfo, "ulInfo");
            resources.ApplyResources(appearance3, "appearance3");
            this.ulInfo.Appearance = appearance3;
            this.ulInfo.Name = "ulInfo";
            // 
            // ulDiagramOrientation
            // 
            resources.ApplyResources(appearance2, "appearance2");
            this.ulDiagramOrientation.Appearance = appearance2;
            resources.ApplyResources(this.ulDiagramOrientation, "ulDiagramOrientation");
            this.ulDiagramOrientation.Name = "ulDiagramOrientation";
            // 
            // pnlPortrait
            // 
            this.pnlPortrait.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlPortrait.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlPortrait.Controls.Add(this.pbLandscape);
            resources.ApplyResources(this.pnlPortrait, "pnlPortrait");
            this.pnlPortrait.Name = "pnlPortrait";
            this.pnlPortrait.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlPortrait.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.pnlPortrait.Style.BackColor2.Color = System.Drawing.Color.Transparent;
            this.pnlPortrait.Style.Border = DevComponents.DotNetBar.eBorderType.Etched;
            this.pnlPortrait.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.pnlPortrait.Style.CornerDiameter = 1;
            this.pnlPortrait.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlPortrait.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.pnlPortrait.Style.GradientAngle = 90;
            // 
            // pnlLandscape
            // 
            this.pnlLandscape.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlLandscape.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlLandscape.Controls.Add(this.pbPortrait);
            resources.ApplyResources(this.pnlLandscape, "pnlLandscape");
            this.pnlLandscape.Name = "pnlLandscape";
            this.pnlLandscape.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlLandscape.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.pnlLandscape.Style.BackColor2.Color = System.Drawing.Color.Transparent;
            this.pnlLandscape.Style.Border = DevComponents.DotNetBar.eBorderType.Etched;
            this.pnlLandscape.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.pnlLandscape.Style.CornerDiameter = 1;
            this.pnlLandscape.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlLandscape.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.pnlLandscape.Style.GradientAngle = 90;
            // 
            // chkPortrait
            // 
            // 
            // 
            // 
            this.chkPortrait.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkPortrait.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            resources.ApplyResources(this.chkPortrait, "chkPortrait");
            this.chkPortrait.Name = "chkPortrait";
            this.chkPortrait.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkPortrait.CheckedChanged += new System.EventHandler(this.OnPortraitCheckedChanged);
            // 
            // chkLandscape
            // 
            // 
            // 
            // 
            this.chkLandscape.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkLandscape.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            resources.ApplyResources(this.chkLandscape, "chkLandscape");
            this.chkLandscape.Name = "chkLandscape";
            this.chkLandscape.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkLandscape.CheckedChanged += new System.EventHandler(this.OnLandscapeCheckedChanged);
            // 
            // pbPortrait
            // 
            this.pbPortrait.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.Portrait64;
            resources.ApplyResources(this.pbPortrait, "pbPortrait");
            this.pbPortrait.Name = "pbPortrait";
            this.pbPortrait.TabStop = false;
            // 
            // pbLandscape
            // 
            this.pbLandscape.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.Landscape64;
            resources.ApplyResources(this.pbLandscape, "pbLandscape");
            this.pbLandscape.Name = "pbLandscape";
            this.pbLandscape.TabStop = false;
            // 
            // Step3_FilePath
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.EnabledBack = true;
            this.EnabledCancel = true;
            this.EnabledFinish = true;
            this.Name = "Step3_FilePath";
            this.pnlPageContents.ResumeLayout(false);
            this.pnlPageContents.PerformLayout();
            this.tpPageContents.ResumeLayout(false);
            this.tpMoreInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.utePath)).EndInit();
            this.pnlPortrait.ResumeLayout(false);
            this.pnlLandscape.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbPortrait)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLandscape)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

    }
}
