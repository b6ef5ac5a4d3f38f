using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolTip;
using Infragistics.Win.Misc;

using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.Resources.General;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    public class ReferenceSubProcessProperties : UserControl
    {
        #region Members

        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.PanelEx panelEx;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor uceSubProcess;
        private DevComponents.DotNetBar.LabelX ulSubprocess;
        private System.Windows.Forms.PictureBox upbRefSubprocess;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;

        #endregion

        #region Properties

        public SubProcess SubProcessRef
        {
            get
            {
                return this.uceSubProcess.SelectedItem != null ? (SubProcess)this.uceSubProcess.SelectedItem.Tag : null;
            }

            set
            {
                if (value != null)
                {
                    this.SelectSubprocess(value);
                }
            }
        }

        public List<SubProcess> ListSubprocess
        {
            set
            {
                this.uceSubProcess.Items.Add(PropertiesStrings.None);
                this.uceSubProcess.SelectedIndex = 0;

                if (value != null)
                {
                    string name;

                    foreach (SubProcess subProcess in value)
                    {
                        if (subProcess is EmbeddedSubProcess || subProcess is ReusableSubProcess)
                        {
                            name = subProcess.Name;
                            if (name == null || name == "")
                            {
                                if(subProcess is EmbeddedSubProcess)
                                {
                                    name = PropertiesStrings.EmbeddedSubProcess;
                                }
                                else if(subProcess is ReusableSubProcess)
                                {
                                    name = PropertiesStrings.ReusableSubProcess; 
                                }
                            }

                            this.uceSubProcess.Items.Add(subProcess.Id, name).Tag = subProcess;
                        }
                    }                    
                }
            }
        }
        #endregion

        #region Constructor

        public ReferenceSubProcessProperties()
        {
            InitializeComponent();
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReferenceSubProcessProperties));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.upbRefSubprocess = new System.Windows.Forms.PictureBox();
            this.uceSubProcess = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ulSubprocess = new DevComponents.DotNetBar.LabelX();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbRefSubprocess)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceSubProcess)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.upbRefSubprocess);
            this.panelEx.Controls.Add(this.uceSubProcess);
            this.panelEx.Controls.Add(this.ulSubprocess);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // upbRefSubprocess
            // 
            this.upbRefSubprocess.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.upbRefSubprocess, "upbRefSubprocess");
            this.upbRefSubprocess.Name = "upbRefSubprocess";
            this.upbRefSubprocess.TabStop = false;
            this.upbRefSubprocess.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbRefSubprocess_MouseClick);
            // 
            // uceSubProcess
            // 
            this.uceSubProcess.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uceSubProcess.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            resources.ApplyResources(this.uceSubProcess, "uceSubProcess");
            this.uceSubProcess.Name = "uceSubProcess";
            // 
            // ulSubprocess
            // 
            resources.ApplyResources(this.ulSubprocess, "ulSubprocess");
            this.ulSubprocess.Name = "ulSubprocess";
            this.ulSubprocess.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // ReferenceSubProcessProperties
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.Name = "ReferenceSubProcessProperties";
            this.panelEx.ResumeLayout(false);
            this.panelEx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbRefSubprocess)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceSubProcess)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Selects the subprocess.
        /// </summary>
        /// <param name="subProcess">The sub process.</param>
        private void SelectSubprocess(SubProcess subProcess)
        {
            foreach (ValueListItem item in this.uceSubProcess.Items)
            {
                if ((SubProcess)item.Tag == subProcess)
                {
                    this.uceSubProcess.SelectedItem = item;
                }
            }
        }

        #endregion

        #region Tooltips

        private void CreateTooltip(Control control, string textTitle, string text)
        {
            HelpAttribute attibute = new HelpAttribute(
                text,
                ToolTipImage.Info,
                textTitle,
                this.panelEx.Style.BackColor1.Color,
                this.panelEx.Style.BackColor2.Color
                );

            this.ultraToolTipManager1.SetUltraToolTip(control, attibute);
        }

        #endregion

        #region Handlers

        private void upbRefSubprocess_MouseClick(object sender, MouseEventArgs e)
        {
            this.CreateTooltip(
                (Control)sender,
                PropertiesStrings.SubProcessRef,
                HelpAttributes.SubprocessReferenceDescription);
        }

        #endregion
    }
}
