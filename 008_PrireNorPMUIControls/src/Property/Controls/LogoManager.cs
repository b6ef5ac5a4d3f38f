/*
 * Lets the user choose whether documentation uses no logo, the default logo or a custom image
 * file, and writes that choice into a DocumentationLogoManager. Assigning DocLogoManager checks
 * one of three radio-style check boxes. Their CheckedChanged handlers redraw the preview in
 * picDocLogo, enable the open and clear buttons only for the custom mode, and set DocLogoType on
 * the manager. The open and clear buttons change the manager's custom logo and redraw the preview,
 * and on Load a sample strip starts cycling through two resource images. DocLogoManager must be
 * assigned before any box or button is used, because every handler reads it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar;
using PrireNor.PM.UI.Controls.Properties;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Documentation;


namespace PrireNor.PM.UI.Controls.Property.Controls
{
    public class LogoManager : UserControl
    {
        private bool _functionIsActive;
        /// <summary>
        /// Manager edited by this control; null until DocLogoManager is assigned.
        /// </summary>
        PrireNor.PM.BusinessEntities.Documentation.DocumentationLogoManager _docLogoManager;
        #region Designer
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private LabelX lblLogoTitle;
        private PictureBox picDocLogo;
        private ButtonX btnOpenImage;
        private ButtonX btnClearImage;
        private OpenFileDialog ofdOpenImage;
        private CheckBoxX chkNoLogo;
        private CheckBoxX chkDefaultLogo;
        private CheckBoxX chkCustomLogo;
        private DevComponents.DotNetBar.PanelEx panLogoManager;
        private LabelX lblSampleTitle;
        private LabelX lblLogoInfo;
        private SecuentialImagesControl sicSamples;
        #endregion

        public bool FuncionIsActive
        {
            get
            {
                return _functionIsActive;
            }
            set
            {
                // Enables all five inputs together, so both image buttons become usable even when
                // the custom mode is not selected. Turning it on also resizes the parent form,
                // which must exist: a button at Top 120 and 23 pixels tall gives 120 +
                // Convert.ToInt32(80.5) = 200, since Convert rounds halves to even.
                _functionIsActive = value;
                btnOpenImage.Enabled = _functionIsActive;
                btnClearImage.Enabled = _functionIsActive;
                chkCustomLogo.Enabled = _functionIsActive;
                chkDefaultLogo.Enabled = _functionIsActive;
                chkNoLogo.Enabled = _functionIsActive;

                if (_functionIsActive)
                    this.ParentForm.Height = btnOpenImage.Top + System.Convert.ToInt32(btnOpenImage.Height * 3.5);
            }
        }

        public DocumentationLogoManager DocLogoManager
        {
            get
            {
                return _docLogoManager;
            }
            set
            {
                _docLogoManager = value;
                // Setting Checked is what drives the matching CheckedChanged handler; any type
                // outside the three named values is shown as Default.
                switch (_docLogoManager.DocLogoType)
                {
                    case DocumentationLogoType.None:
                        chkNoLogo.Checked = true;
                        break;
                    case DocumentationLogoType.Default:
                        chkDefaultLogo.Checked = true;
                        break;
                    case DocumentationLogoType.Custom:
                        chkCustomLogo.Checked = true;
                        break;
                    default:
                        chkDefaultLogo.Checked = true;
                        break;
                }
            }
        }


        public LogoManager()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        private void btnOpenImage_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.DialogResult result = ofdOpenImage.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                Image img;
                try
                {
                    // Loading only validates the file. GDI+ reports an invalid or unsupported
                    // image format as OutOfMemoryException, and in that case nothing changes.
                    img = Image.FromFile(ofdOpenImage.FileName);
                }
                catch (OutOfMemoryException)
                {
                    return;
                }
                // The loaded image is disposed here; the manager receives the file name, and the
                // preview shows the manager's CustomLogo instead.
                using (img)
                {
                    if (img != null)
                    {
                        DocLogoManager.SetCustomImageLogo(ofdOpenImage.FileName);
                        drawPreviewLogo(null);
                        drawPreviewLogo(DocLogoManager.CustomLogo);
                    }
                }
            }
        }

        private void drawPreviewLogo(Image imageLogo)
        {
            if (imageLogo != null)
            {
                // Images larger than the box in either dimension are scaled to fit. A 400x100 logo
                // in a 200x150 box zooms, while a 150x100 one is centered at its own size.
                if (imageLogo.Width > picDocLogo.Width || imageLogo.Height > picDocLogo.Height)
                    picDocLogo.BackgroundImageLayout = ImageLayout.Zoom;
                else
                    picDocLogo.BackgroundImageLayout = ImageLayout.Center;
            }
            // A null image just clears the preview and leaves the previous layout setting in
            // place.
            picDocLogo.BackgroundImage = imageLogo;
        }

        private void btnClearImage_Click(object sender, EventArgs e)
        {
            // Shows whatever CustomLogo the manager returns after its custom logo directory is
            // cleaned.
            DocLogoManager.CleanCustomLogoDirectory();
            drawPreviewLogo(DocLogoManager.CustomLogo);
        }

        private void chkNoLogo_CheckedChanged(object sender, EventArgs e)
        {
            // Runs on uncheck as well as check, so the preview and buttons change either way; only
            // a check writes the type.
            drawPreviewLogo(null);

            //disable buttons
            imageButtonsEnabled(false);

            if (chkNoLogo.Checked)
            {
                DocLogoManager.DocLogoType = DocumentationLogoType.None;
            }
        }

        private void chkDefaultLogo_CheckedChanged(object sender, EventArgs e)
        {
            drawPreviewLogo(DocLogoManager.DefaultLogo);

            //disable buttons
            imageButtonsEnabled(false);

            if (chkDefaultLogo.Checked)
            {
                DocLogoManager.DocLogoType = DocumentationLogoType.Default;
            }
        }

        /// <summary>
        /// The only mode that enables the open and clear buttons.
        /// </summary>
        private void chkCustomLogo_CheckedChanged(object sender, EventArgs e)
        {
            drawPreviewLogo(null);
            drawPreviewLogo(DocLogoManager.CustomLogo);

            //enable buttons
            imageButtonsEnabled(true);

            if (chkCustomLogo.Checked)
            {
                DocLogoManager.DocLogoType = DocumentationLogoType.Custom;
            }
        }

        private void imageButtonsEnabled(bool enabled)
        {
            btnOpenImage.Enabled = enabled;
            btnClearImage.Enabled = enabled;
        }

        private void LogoManager_Load(object sender, EventArgs e)
        {
            // Samples **********
            List<Image> _samples = new List<Image>();

            _samples.Add(Properties.Resources.ChangeLogoSample);
            _samples.Add(Properties.Resources.ChangeLogoSample2);

            this.sicSamples.Images = _samples;
            // Replaces the designer's settings of animation off, an interval of 100, and the image
            // list loaded from resources.
            this.sicSamples.AnimationInterval = 5000;
            this.sicSamples.AnimationEnabled = true;
        }

        #region Designer fields
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogoManager));
            this.lblLogoTitle = new DevComponents.DotNetBar.LabelX();
            this.ofdOpenImage = new System.Windows.Forms.OpenFileDialog();
            this.chkNoLogo = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkDefaultLogo = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkCustomLogo = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.panLogoManager = new DevComponents.DotNetBar.PanelEx();
            this.sicSamples = new SecuentialImagesControl();
            this.lblSampleTitle = new DevComponents.DotNetBar.LabelX();
            this.lblLogoInfo = new DevComponents.DotNetBar.LabelX();
            this.btnClearImage = new DevComponents.DotNetBar.ButtonX();
            this.btnOpenImage = new DevComponents.DotNetBar.ButtonX();
            this.picDocLogo = new System.Windows.Forms.PictureBox();
            this.panLogoManager.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picDocLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // lblLogoTitle
            // 
            this.lblLogoTitle.AccessibleDescription = null;
            this.lblLogoTitle.AccessibleName = null;
            resources.ApplyResources(this.lblLogoTitle, "lblLogoTitle");
            this.lblLogoTitle.BackgroundImage = null;
            // 
            // 
            // 
            this.lblLogoTitle.BackgroundStyle.Class = "";
            this.lblLogoTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblLogoTitle.CommandParameter = null;
            this.lblLogoTitle.Font = null;
            this.lblLogoTitle.Name = "lblLogoTitle";
            this.lblLogoTitle.WordWrap = true;
            // 
            // ofdOpenImage
            // 
            this.ofdOpenImage.FileName = "openFileDialog1";
            resources.ApplyResources(this.ofdOpenImage, "ofdOpenImage");
            // 
            // chkNoLogo
            // 
            this.chkNoLogo.AccessibleDescription = null;
            this.chkNoLogo.AccessibleName = null;
            resources.ApplyResources(this.chkNoLogo, "chkNoLogo");
            this.chkNoLogo.BackgroundImage = null;
            // 
            // 
            // 
            this.chkNoLogo.BackgroundStyle.Class = "";
            this.chkNoLogo.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkNoLogo.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.chkNoLogo.CommandParameter = null;
            this.chkNoLogo.Font = null;
            this.chkNoLogo.Name = "chkNoLogo";
            this.chkNoLogo.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkNoLogo.CheckedChanged += new System.EventHandler(this.chkNoLogo_CheckedChanged);
            // 
            // chkDefaultLogo
            // 
            this.chkDefaultLogo.AccessibleDescription = null;
            this.chkDefaultLogo.AccessibleName = null;
            resources.ApplyResources(this.chkDefaultLogo, "chkDefaultLogo");
            this.chkDefaultLogo.BackgroundImage = null;
            // 
            // 
            // 
            this.chkDefaultLogo.BackgroundStyle.Class = "";
            this.chkDefaultLogo.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkDefaultLogo.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.chkDefaultLogo.CommandParameter = null;
            this.chkDefaultLogo.Font = null;
            this.chkDefaultLogo.Name = "chkDefaultLogo";
            this.chkDefaultLogo.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkDefaultLogo.CheckedChanged += new System.EventHandler(this.chkDefaultLogo_CheckedChanged);
            // 
            // chkCustomLogo
            // 
            this.chkCustomLogo.AccessibleDescription = null;
            this.chkCustomLogo.AccessibleName = null;
            resources.ApplyResources(this.chkCustomLogo, "chkCustomLogo");
            this.chkCustomLogo.BackgroundImage = null;
            // 
            // 
            // 
            this.chkCustomLogo.BackgroundStyle.Class = "";
            this.chkCustomLogo.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkCustomLogo.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.chkCustomLogo.CommandParameter = null;
            this.chkCustomLogo.Font = null;
            this.chkCustomLogo.Name = "chkCustomLogo";
            this.chkCustomLogo.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkCustomLogo.CheckedChanged += new System.EventHandler(this.chkCustomLogo_CheckedChanged);
            // 
            // panLogoManager
            // 
            this.panLogoManager.AccessibleDescription = null;
            this.panLogoManager.AccessibleName = null;
            resources.ApplyResources(this.panLogoManager, "panLogoManager");
            this.panLogoManager.CanvasColor = System.Drawing.SystemColors.Control;
            this.panLogoManager.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panLogoManager.Controls.Add(this.sicSamples);
            this.panLogoManager.Controls.Add(this.lblSampleTitle);
            this.panLogoManager.Controls.Add(this.lblLogoInfo);
            this.panLogoManager.Controls.Add(this.lblLogoTitle);
            this.panLogoManager.Controls.Add(this.chkCustomLogo);
            this.panLogoManager.Controls.Add(this.btnClearImage);
            this.panLogoManager.Controls.Add(this.chkDefaultLogo);
            this.panLogoManager.Controls.Add(this.btnOpenImage);
            this.panLogoManager.Controls.Add(this.chkNoLogo);
            this.panLogoManager.Controls.Add(this.picDocLogo);
            this.panLogoManager.Font = null;
            this.panLogoManager.Name = "panLogoManager";
            this.panLogoManager.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panLogoManager.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panLogoManager.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panLogoManager.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panLogoManager.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panLogoManager.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panLogoManager.Style.GradientAngle = 90;
            // 
            // sicSamples
            // 
            this.sicSamples.AccessibleDescription = null;
            this.sicSamples.AccessibleName = null;
            resources.ApplyResources(this.sicSamples, "sicSamples");
            this.sicSamples.AnimationEnabled = false;
            this.sicSamples.AnimationInterval = 100;
            this.sicSamples.BackButtonImage = ((System.Drawing.Image)(resources.GetObject("sicSamples.BackButtonImage")));
            this.sicSamples.BackgroundImage = null;
            this.sicSamples.Font = null;
            this.sicSamples.ImageBackColor = System.Drawing.Color.White;
            this.sicSamples.Images = ((System.Collections.Generic.List<System.Drawing.Image>)(resources.GetObject("sicSamples.Images")));
            this.sicSamples.Name = "sicSamples";
            this.sicSamples.NextButtonImage = ((System.Drawing.Image)(resources.GetObject("sicSamples.NextButtonImage")));
            this.sicSamples.VisibleButtons = false;
            // 
            // lblSampleTitle
            // 
            this.lblSampleTitle.AccessibleDescription = null;
            this.lblSampleTitle.AccessibleName = null;
            resources.ApplyResources(this.lblSampleTitle, "lblSampleTitle");
            this.lblSampleTitle.BackgroundImage = null;
            // 
            // 
            // 
            this.lblSampleTitle.BackgroundStyle.Class = "";
            this.lblSampleTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSampleTitle.CommandParameter = null;
            this.lblSampleTitle.Name = "lblSampleTitle";
            this.lblSampleTitle.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // lblLogoInfo
            // 
            this.lblLogoInfo.AccessibleDescription = null;
            this.lblLogoInfo.AccessibleName = null;
            resources.ApplyResources(this.lblLogoInfo, "lblLogoInfo");
            this.lblLogoInfo.BackgroundImage = null;
            // 
            // 
            // 
            this.lblLogoInfo.BackgroundStyle.Class = "";
            this.lblLogoInfo.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblLogoInfo.CommandParameter = null;
            this.lblLogoInfo.Name = "lblLogoInfo";
            // 
            // btnClearImage
            // 
            this.btnClearImage.AccessibleDescription = null;
            this.btnClearImage.AccessibleName = null;
            resources.ApplyResources(this.btnClearImage, "btnClearImage");
            this.btnClearImage.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnClearImage.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnClearImage.CommandParameter = null;
            this.btnClearImage.Font = null;
            this.btnClearImage.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.Delete16;
            this.btnClearImage.Name = "btnClearImage";
            this.btnClearImage.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnClearImage.Click += new System.EventHandler(this.btnClearImage_Click);
            // 
            // btnOpenImage
            // 
            this.btnOpenImage.AccessibleDescription = null;
            this.btnOpenImage.AccessibleName = null;
            resources.ApplyResources(this.btnOpenImage, "btnOpenImage");
            this.btnOpenImage.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOpenImage.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnOpenImage.CommandParameter = null;
            this.btnOpenImage.Font = null;
            this.btnOpenImage.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.Open16;
            this.btnOpenImage.Name = "btnOpenImage";
            this.btnOpenImage.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOpenImage.Click += new System.EventHandler(this.btnOpenImage_Click);
            // 
            // picDocLogo
            // 
            this.picDocLogo.AccessibleDescription = null;
            this.picDocLogo.AccessibleName = null;
            resources.ApplyResources(this.picDocLogo, "picDocLogo");
            this.picDocLogo.BackColor = System.Drawing.Color.White;
            this.picDocLogo.BackgroundImage = null;
            this.picDocLogo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picDocLogo.Font = null;
            this.picDocLogo.ImageLocation = null;
            this.picDocLogo.Name = "picDocLogo";
            this.picDocLogo.TabStop = false;
            // 
            // LogoManager
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.panLogoManager);
            this.Name = "LogoManager";
            this.Load += new System.EventHandler(this.LogoManager_Load);
            this.panLogoManager.ResumeLayout(false);
            this.panLogoManager.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picDocLogo)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        #endregion
    }
}
