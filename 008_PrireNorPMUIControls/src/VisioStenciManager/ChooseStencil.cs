/*
 * Lets the user pick one stencil from a MappingTemplate in a combo box, then view, browse for or
 * clear that stencil's stencil and template file paths, or open a mapping dialog for it.
 * AllStencils fills the combo and preselects the entry whose name matches the stencil given to the
 * DefaultStencil setter, so that setter must run first for the match to happen. Every edit is
 * written straight onto the StencilTemplate stored in the selected item's Tag, and haveChange
 * records that an edit happened. IsImport hides all path editing and makes validation pass;
 * otherwise Validate demands a stencil path.
 */
using System;
using System.Windows.Forms;
using PrireNor.PM.UI.Controls.Common;
using DevComponents.DotNetBar;
using PrireNor.PM.BusinessEntities.Visio;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.BusinessEntities;
using System.Xml.Serialization;
using DevComponents.DotNetBar.Controls;
using System.ComponentModel;

namespace PrireNor.PM.UI.Controls.VisioStenciManager
{
    public class ChooseStencil : UserControl, IValidable
    {
        #region Windows Form Designer generated code
        /// <summary>
        /// Holds designer components so that Dispose can release them with the control.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private DevComponents.DotNetBar.LabelX ulChooseStencil;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor uceChooseStencil;
        private LinkLabel lnkConfigure;
        private LabelX lblStencilPath;
        private LabelX lblStencilTemplatePath;
        private TextBoxX txtStencilPath;
        private TextBoxX txtStencilTemplatePath;
        public ButtonX btnOpenTemplate;
        public ButtonX btnOpenStencil;
        private OpenFileDialog openFileDialog;
        private LabelX ulMessage;
        private ButtonX btnDeleteStencilPath;
        private ButtonX btnDeleteTemplatePath;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the panel and its children, takes texts and layout from resources, and wires the
        /// handlers. The path boxes are read-only and the combo is a drop-down list, so paths
        /// change only through the buttons and only existing stencils can be chosen.
        /// </summary>
        private void InitializeComponent()
        {
            DevComponents.DotNetBar.PanelEx panelEx;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseStencil));
            this.btnDeleteTemplatePath = new DevComponents.DotNetBar.ButtonX();
            this.btnDeleteStencilPath = new DevComponents.DotNetBar.ButtonX();
            this.ulMessage = new DevComponents.DotNetBar.LabelX();
            this.btnOpenTemplate = new DevComponents.DotNetBar.ButtonX();
            this.btnOpenStencil = new DevComponents.DotNetBar.ButtonX();
            this.txtStencilTemplatePath = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtStencilPath = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblStencilTemplatePath = new DevComponents.DotNetBar.LabelX();
            this.lblStencilPath = new DevComponents.DotNetBar.LabelX();
            this.lnkConfigure = new System.Windows.Forms.LinkLabel();
            this.ulChooseStencil = new DevComponents.DotNetBar.LabelX();
            this.uceChooseStencil = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            panelEx = new DevComponents.DotNetBar.PanelEx();
            panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uceChooseStencil)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            panelEx.Controls.Add(this.btnDeleteTemplatePath);
            panelEx.Controls.Add(this.btnDeleteStencilPath);
            panelEx.Controls.Add(this.ulMessage);
            panelEx.Controls.Add(this.btnOpenTemplate);
            panelEx.Controls.Add(this.btnOpenStencil);
            panelEx.Controls.Add(this.txtStencilTemplatePath);
            panelEx.Controls.Add(this.txtStencilPath);
            panelEx.Controls.Add(this.lblStencilTemplatePath);
            panelEx.Controls.Add(this.lblStencilPath);
            panelEx.Controls.Add(this.lnkConfigure);
            panelEx.Controls.Add(this.ulChooseStencil);
            panelEx.Controls.Add(this.uceChooseStencil);
            resources.ApplyResources(panelEx, "panelEx");
            panelEx.Name = "panelEx";
            panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            panelEx.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            panelEx.Style.GradientAngle = 90;
            // 
            // btnDeleteTemplatePath
            // 
            this.btnDeleteTemplatePath.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDeleteTemplatePath.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnDeleteTemplatePath.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteTemplatePath.Image")));
            this.btnDeleteTemplatePath.ImagePosition = DevComponents.DotNetBar.eImagePosition.Far;
            resources.ApplyResources(this.btnDeleteTemplatePath, "btnDeleteTemplatePath");
            this.btnDeleteTemplatePath.Name = "btnDeleteTemplatePath";
            this.btnDeleteTemplatePath.Click += new System.EventHandler(this.btnDeleteTemplatePath_Click);
            // 
            // btnDeleteStencilPath
            // 
            this.btnDeleteStencilPath.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDeleteStencilPath.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnDeleteStencilPath.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteStencilPath.Image")));
            this.btnDeleteStencilPath.ImagePosition = DevComponents.DotNetBar.eImagePosition.Far;
            resources.ApplyResources(this.btnDeleteStencilPath, "btnDeleteStencilPath");
            this.btnDeleteStencilPath.Name = "btnDeleteStencilPath";
            this.btnDeleteStencilPath.Click += new System.EventHandler(this.btnDeleteStencilPath_Click);
            // 
            // ulMessage
            // 
            resources.ApplyResources(this.ulMessage, "ulMessage");
            this.ulMessage.Name = "ulMessage";
            // 
            // btnOpenTemplate
            // 
            this.btnOpenTemplate.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOpenTemplate.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            resources.ApplyResources(this.btnOpenTemplate, "btnOpenTemplate");
            this.btnOpenTemplate.Name = "btnOpenTemplate";
            this.btnOpenTemplate.Click += new System.EventHandler(this.btnOpenTemplate_Click);
            // 
            // btnOpenStencil
            // 
            this.btnOpenStencil.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOpenStencil.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            resources.ApplyResources(this.btnOpenStencil, "btnOpenStencil");
            this.btnOpenStencil.Name = "btnOpenStencil";
            this.btnOpenStencil.Click += new System.EventHandler(this.btnOpenStencil_Click);
            // 
            // txtStencilTemplatePath
            // 
            this.txtStencilTemplatePath.Border.Class = "TextBoxBorder";
            resources.ApplyResources(this.txtStencilTemplatePath, "txtStencilTemplatePath");
            this.txtStencilTemplatePath.Name = "txtStencilTemplatePath";
            this.txtStencilTemplatePath.ReadOnly = true;
            // 
            // txtStencilPath
            // 
            this.txtStencilPath.Border.Class = "TextBoxBorder";
            resources.ApplyResources(this.txtStencilPath, "txtStencilPath");
            this.txtStencilPath.Name = "txtStencilPath";
            this.txtStencilPath.ReadOnly = true;
            // 
            // lblStencilTemplatePath
            // 
            resources.ApplyResources(this.lblStencilTemplatePath, "lblStencilTemplatePath");
            this.lblStencilTemplatePath.Name = "lblStencilTemplatePath";
            this.lblStencilTemplatePath.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // lblStencilPath
            // 
            resources.ApplyResources(this.lblStencilPath, "lblStencilPath");
            this.lblStencilPath.Name = "lblStencilPath";
            this.lblStencilPath.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // lnkConfigure
            // 
            this.lnkConfigure.ActiveLinkColor = System.Drawing.Color.DodgerBlue;
            resources.ApplyResources(this.lnkConfigure, "lnkConfigure");
            this.lnkConfigure.Cursor = System.Windows.Forms.Cursors.AppStarting;
            this.lnkConfigure.DisabledLinkColor = System.Drawing.Color.DodgerBlue;
            this.lnkConfigure.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkConfigure.LinkColor = System.Drawing.Color.DodgerBlue;
            this.lnkConfigure.Name = "lnkConfigure";
            this.lnkConfigure.TabStop = true;
            this.lnkConfigure.VisitedLinkColor = System.Drawing.Color.DodgerBlue;
            this.lnkConfigure.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkConfigure_LinkClicked);
            // 
            // ulChooseStencil
            // 
            resources.ApplyResources(this.ulChooseStencil, "ulChooseStencil");
            this.ulChooseStencil.Name = "ulChooseStencil";
            this.ulChooseStencil.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // uceChooseStencil
            // 
            this.uceChooseStencil.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uceChooseStencil.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            resources.ApplyResources(this.uceChooseStencil, "uceChooseStencil");
            this.uceChooseStencil.Name = "uceChooseStencil";
            this.uceChooseStencil.ValueChanged += new System.EventHandler(this.uceChooseStencil_ValueChanged);
            // 
            // ChooseStencil
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(panelEx);
            this.Name = "ChooseStencil";
            panelEx.ResumeLayout(false);
            panelEx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uceChooseStencil)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Constructors
        public ChooseStencil()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Does nothing without a selection. Otherwise it shows a modal dialog hosting a
        /// VisioStencilConfiguration bound to the selected stencil. Pressing OK marks a change even
        /// if nothing was edited, and copies the dialog's stencil path back only when it is
        /// non-empty, so an empty result keeps the stored path.
        /// </summary>
        private void ConfigureStencil(bool isNew)
        {
            if (uceChooseStencil.SelectedItem == null)
            {
                return;
            }

            //create a new ControlDialog
            using (ControlDialog dialog = new ControlDialog())
            {
                dialog.Text = Messages.Mappings;
                dialog.MaximizeBox = false;
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;

                StateButtons();

                //Create a VisioStencilConfiguration, and set it to the current stencil
                using (VisioStencilConfiguration control = new VisioStencilConfiguration())
                {
                    control.IsImport = isImport;
                    // The busy cursor covers only binding the stencil to the control and is reset
                    // before the modal dialog opens.
                    this.Cursor = Cursors.AppStarting;
                    StencilTemplate currentStencil = (StencilTemplate)((uceChooseStencil.SelectedItem).Tag);
                    control.CurrentStencil = currentStencil;
                    dialog.Control = control;
                    this.Cursor = Cursors.Default;
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        haveChange = true;
                        if (!string.IsNullOrEmpty(control.StencilPath))
                        {
                            currentStencil.StencilPath = control.StencilPath;
                        }
                    }
                }
            }
        }
        #endregion

        #region Events and delegates
        private void lnkConfigure_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            //Open the VisioStencilConfiguration
            ConfigureStencil(false);
        }

        /// <summary>
        /// DefaultStencil's getter reads the new selection, so StateButtons sets visibility for the
        /// stencil just chosen before its paths are copied into the boxes.
        /// </summary>
        private void uceChooseStencil_ValueChanged(object sender, EventArgs e)
        {
            StencilTemplate visioStencil = (StencilTemplate)(uceChooseStencil.SelectedItem).Tag;

            StateButtons();

            if (visioStencil != null)
            {
                txtStencilPath.Text = visioStencil.StencilPath;
                txtStencilTemplatePath.Text = visioStencil.TemplatePath;
            }
        }

        private void btnOpenStencil_Click(object sender, EventArgs e)
        {
            // Clearing FileName stops the dialog from proposing the previous pick, which may have
            // been a template file.
            openFileDialog.FileName = string.Empty;
            openFileDialog.Filter = Messages.VisioStencilConfiguration_Filter;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                txtStencilPath.Text = openFileDialog.FileName;
                StencilTemplate template = (StencilTemplate)(uceChooseStencil.SelectedItem).Tag;
                if (template != null)
                {
                    // The stencil object itself is changed, so the new path is kept even if the
                    // user picks another stencil afterwards.
                    template.StencilPath = txtStencilPath.Text;
                    haveChange = true;
                }
            }
            else
            {
                // Cancelling keeps the stencil's stored path, and the box shows it again.
                txtStencilPath.Text = DefaultStencil != null ? DefaultStencil.StencilPath : string.Empty;
            }
        }

        /// <summary>
        /// Same flow as the stencil button, but it uses the template filter and writes
        /// TemplatePath.
        /// </summary>
        private void btnOpenTemplate_Click(object sender, EventArgs e)
        {
            openFileDialog.FileName = string.Empty;
            openFileDialog.Filter = Messages.VisioTemplateConfiguration_Filter;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                txtStencilTemplatePath.Text = openFileDialog.FileName;
                StencilTemplate template = (StencilTemplate)(uceChooseStencil.SelectedItem).Tag;
                if (template != null)
                {
                    template.TemplatePath = txtStencilTemplatePath.Text;
                    haveChange = true;
                }
            }
            else
            {
                // DefaultStencil here is the current selection, so cancelling shows its stored
                // template path again, or an empty box when nothing is selected.
                txtStencilTemplatePath.Text = DefaultStencil != null ? DefaultStencil.TemplatePath : string.Empty;
            }
        }

        /// <summary>
        /// Does nothing without a selection or in import mode, where the IsImport setter has
        /// already hidden the controls. A stencil named exactly "Visio Basic Flowchart" (ordinal ==
        /// comparison) hides every path control, and any other name shows them all. The combo and
        /// the configure link are never touched.
        /// </summary>
        private void StateButtons()
        {
            if (DefaultStencil != null)
            {
                if (!isImport)
                {
                    if (DefaultStencil.Name == "Visio Basic Flowchart")
                    {
                        btnOpenStencil.Visible = false;
                        btnOpenTemplate.Visible = false;
                        btnDeleteStencilPath.Visible = false;
                        btnDeleteTemplatePath.Visible = false;
                        ulMessage.Visible = false;
                        txtStencilPath.Visible = false;
                        txtStencilTemplatePath.Visible = false;
                        lblStencilPath.Visible = false;
                        lblStencilTemplatePath.Visible = false;
                    }
                    else
                    {
                        btnOpenStencil.Visible = true;
                        btnOpenTemplate.Visible = true;
                        btnDeleteStencilPath.Visible = true;
                        btnDeleteTemplatePath.Visible = true;
                        ulMessage.Visible = true;
                        txtStencilPath.Visible = true;
                        txtStencilTemplatePath.Visible = true;
                        lblStencilPath.Visible = true;
                        lblStencilTemplatePath.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Stores an empty string, not null, as the stencil path. With no stencil in the Tag, only
        /// the box is cleared and no change is recorded.
        /// </summary>
        private void btnDeleteStencilPath_Click(object sender, EventArgs e)
        {
            txtStencilPath.Text = string.Empty;
            StencilTemplate visioStencil = (StencilTemplate)uceChooseStencil.SelectedItem.Tag;
            if (visioStencil != null)
            {
                visioStencil.StencilPath = txtStencilPath.Text;
                haveChange = true;
            }
        }

        private void btnDeleteTemplatePath_Click(object sender, EventArgs e)
        {
            txtStencilTemplatePath.Text = string.Empty;
            StencilTemplate visioStencil = (StencilTemplate)uceChooseStencil.SelectedItem.Tag;
            if (visioStencil != null)
            {
                visioStencil.TemplatePath = txtStencilTemplatePath.Text;
                haveChange = true;
            }
        }

        /// <summary>
        /// Checks the text box rather than the stencil object. The handlers keep them in step.
        /// </summary>
        private bool ValidateValue()
        {
            if (!isImport)
            {
                if (string.IsNullOrEmpty(txtStencilPath.Text))
                {

                    MessageBoxPrireNor.Show(this, PrireNor.PM.Resources.UI.Controls.Messages.ChooseStencil_Path, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Properties

        #region DefaultStencil
        /// <summary>
        /// The getter returns the selected item's stencil, not the value last set. The setter only
        /// stores a stencil for AllStencils to match by name, so setting it after AllStencils
        /// leaves the selection unchanged.
        /// </summary>
        public StencilTemplate DefaultStencil
        {
            get
            {
                if (uceChooseStencil.SelectedItem != null)
                {
                    return (StencilTemplate)uceChooseStencil.SelectedItem.Tag;
                }

                return null;
            }
            set
            {
                defaultVisioStencil = value;
            }
        }
        #endregion

        #region IsImport
        /// <summary>
        /// Write-only. Each assignment shrinks the control again: setting true on a control 200
        /// high leaves 120, and then setting false leaves 100.
        /// </summary>
        public bool IsImport
        {
            set
            {
                isImport = value;

                lblStencilPath.Visible = !value;
                lblStencilTemplatePath.Visible = !value;
                btnOpenStencil.Visible = !value;
                btnOpenTemplate.Visible = !value;
                txtStencilPath.Visible = !value;
                txtStencilTemplatePath.Visible = !value;
                ulMessage.Visible = !value;
                btnDeleteTemplatePath.Visible = !value;
                btnDeleteStencilPath.Visible = !value;

                //Redimension
                if (isImport)
                {
                    this.Height -= 80;
                }
                else
                {
                    this.Height -= 20;
                }
            }
        }
        #endregion

        #region AllStencils
        /// <summary>
        /// A null value leaves the combo as it is. Items are appended without clearing, so a second
        /// assignment adds every stencil again.
        /// </summary>
        public MappingTemplate AllStencils
        {
            set
            {
                if (value == null)
                {
                    return;
                }

                visioStencils = value;
                int count = 0;
                foreach (StencilTemplate stencil in visioStencils.Stencils)
                {
                    // The name serves as both data value and display text, and the Tag carries the
                    // object that all handlers edit.
                    Infragistics.Win.ValueListItem item = uceChooseStencil.Items.Add(stencil.Name, stencil.Name);
                    item.Tag = stencil;

                    // CompareTo is culture-sensitive. With stencils A, B, C and default B, count
                    // is 1 at the match, so SelectedIndex becomes 1, which also raises
                    // ValueChanged.
                    if (defaultVisioStencil != null && stencil.Name.CompareTo(defaultVisioStencil.Name) == 0)
                    {
                        uceChooseStencil.SelectedIndex = count;
                        txtStencilPath.Text = stencil.StencilPath;
                        txtStencilTemplatePath.Text = stencil.TemplatePath;
                        StateButtons();
                    }

                    count++;
                }

                // When no name matched, the first stencil is selected so that the Tag casts in the
                // handlers have an item.
                if (uceChooseStencil.SelectedItem == null && uceChooseStencil.Items.Count > 0)
                {
                    uceChooseStencil.SelectedIndex = 0;
                }
            }
        }
        #endregion

        #region HaveChange
        /// <summary>
        /// Turns true after an OK'd mapping dialog, a browsed path, or a cleared path on a stencil,
        /// and is never reset.
        /// </summary>
        public bool HaveChange
        {
            get { return haveChange; }
        }
        #endregion  
        #endregion

        #region Fields
        private PrireNor.PM.BusinessEntities.Visio.MappingTemplate visioStencils;
        private PrireNor.PM.BusinessEntities.Visio.StencilTemplate defaultVisioStencil;
        private bool isImport;
        private bool haveChange = false;
        #endregion

        #region IValidable Members

        bool IValidable.Validate()
        {
            return ValidateValue();
        }

        #endregion

        #region IValidable Members


        /// <summary>
        /// This control never blocks cancelling its host.
        /// </summary>
        public bool CanCancel()
        {
            return true;
        }

        #endregion
    }
}
