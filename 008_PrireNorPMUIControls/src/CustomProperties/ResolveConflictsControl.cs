/*
 * A user control that lists several versions of an extended attribute as rows and asks the user to
 * pick one. Each row is a radio-style check box paired with an ExtendedAttributeInfo panel.
 * SetExtendedAttributes rebuilds the rows, SelectedExtendedAttribute reads the checked row back
 * through the check box's Tag, and IValidable.Validate warns the user and fails while nothing is
 * checked. DiagramModel has to be assigned before SetExtendedAttributes, because each row panel
 * receives it when the row is created.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DevComponents.DotNetBar.Controls;
using PrireNor.PM.BusinessEntities;

using DevComponents.DotNetBar;
using Infragistics.Win.Misc;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.Resources.UI;

namespace PrireNor.PM.UI.Controls.CustomProperties
{
    /// <summary>
    /// Summary description for ResolveConflictsControl.
    /// </summary>
    public class ResolveConflictsControl : System.Windows.Forms.UserControl, IValidable
    {
        #region Private members

        /// <summary>
        /// Handed to every row's info panel so modifier names can be shown in full.
        /// </summary>
        private DiagramModel _diagramModel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private PanelEx panelExControls;
        private UltraLabel ulTitle;
        private PanelEx panelEx;

        #endregion

        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ExtendedAttribute<ElementType> SelectedExtendedAttribute
        {
            get
            {
                // Scans the child controls in collection order and returns the Tag of the first
                // checked CheckBoxX. It returns null when none is checked or when that Tag is not
                // an extended attribute.
                foreach (Control control in panelExControls.Controls)
                {
                    if (control is CheckBoxX && ((CheckBoxX)control).Checked)
                    {
                        return control.Tag as ExtendedAttribute<ElementType>;
                    }
                }
                return null;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DiagramModel DiagramModel
        {
            get
            {
                return _diagramModel;
            }
            set
            {
                _diagramModel = value;
            }
        }
        #endregion

        #region Constructors

        public ResolveConflictsControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Sets the extended attributes.
        /// </summary>
        /// <param name="extendedAttributes">The extended attributes.</param>
        public void SetExtendedAttributes(ExtendedAttribute<ElementType>[] extendedAttributes)
        {
            // A null or empty array returns at once and keeps the rows already shown.
            if (extendedAttributes != null && extendedAttributes.Length > 0)
            {
                panelExControls.Controls.Clear();
                // Holds each row's top edge, starting at 1; the check box sits 3 pixels higher
                // than its panel.
                int positionX = 1;
                foreach (var extendedAttribute in extendedAttributes)
                {
                    // Tag carries the attribute itself, which is what SelectedExtendedAttribute
                    // later returns.
                    var selectControl = new CheckBoxX()
                    {
                        CheckBoxStyle = eCheckBoxStyle.RadioButton,
                        Location = new System.Drawing.Point(5, positionX - 3),
                        Name = extendedAttribute.Name,
                        Size = new System.Drawing.Size(20, 23),
                        FocusCuesEnabled = false,
                        Tag = extendedAttribute
                    };
                    panelExControls.Controls.Add(selectControl);
                    var extendedPanel = new ExtendedAttributeInfo();
                    // The panel starts right after the check box: 5 + 20 = 25 pixels from the
                    // left.
                    extendedPanel.Location = new Point(selectControl.Location.X + selectControl.Size.Width, positionX);
                    extendedPanel.Size = new Size(360, 111);
                    // The model is assigned before SetExtendedAttribute, because that call
                    // resolves the full user name.
                    extendedPanel.DiagramModel = _diagramModel;
                    extendedPanel.SetExtendedAttribute(extendedAttribute);
                    extendedPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    panelExControls.Controls.Add(extendedPanel);
                    // Rows advance 115 pixels against a panel height of 111, so rows start at 1,
                    // 116 and 231 with a 4-pixel gap between them.
                    positionX += 115;
                }
            }
        }
        
        /// <summary>
        /// Validates this control
        /// </summary>
        bool IValidable.Validate()
        {
            //Validate control
            if (SelectedExtendedAttribute == null)
            {
                //Show message
                MessageBoxPrireNor.Show(PrireNor.PM.Resources.UI.Controls.Messages.MustSelectAttributeVersion,
                            PrireNor.PM.Resources.UI.Messages.ApplicationTitle,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                // Returning false after the warning lets the caller keep the dialog open until a
                // version is chosen.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Cancelling never needs a choice, so it is always allowed.
        /// </summary>
        public bool CanCancel()
        {
            return true;
        }
        #endregion

        #region Cleanup resources

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Same disposal pattern as the designer template: components is released only when
            // disposing is true.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResolveConflictsControl));
            this.panelExControls = new DevComponents.DotNetBar.PanelEx();
            this.ulTitle = new Infragistics.Win.Misc.UltraLabel();
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.panelEx.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelExControls
            // 
            this.panelExControls.AccessibleDescription = null;
            this.panelExControls.AccessibleName = null;
            resources.ApplyResources(this.panelExControls, "panelExControls");
            this.panelExControls.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelExControls.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelExControls.Font = null;
            this.panelExControls.Name = "panelExControls";
            this.panelExControls.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelExControls.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelExControls.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelExControls.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelExControls.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelExControls.Style.GradientAngle = 90;
            // 
            // ulTitle
            // 
            this.ulTitle.AccessibleDescription = null;
            this.ulTitle.AccessibleName = null;
            resources.ApplyResources(this.ulTitle, "ulTitle");
            this.ulTitle.BackgroundImage = null;
            this.ulTitle.Font = null;
            this.ulTitle.Name = "ulTitle";
            // 
            // panelEx
            // 
            this.panelEx.AccessibleDescription = null;
            this.panelEx.AccessibleName = null;
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx.Controls.Add(this.ulTitle);
            this.panelEx.Controls.Add(this.panelExControls);
            this.panelEx.Font = null;
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // ResolveConflictsControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.panelEx);
            this.Name = "ResolveConflictsControl";
            this.panelEx.ResumeLayout(false);
            this.ResumeLayout(false);
        } 
        #endregion
        
    }
}
