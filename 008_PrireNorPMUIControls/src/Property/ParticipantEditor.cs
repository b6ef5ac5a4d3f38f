/*
 * A Windows Forms control that edits a participant Resource: its display name, its documentation
 * and whether it is a Role or an Entity. SetResource keeps the resource it is given and fills the
 * fields from it. GetResource writes the fields back into that same held instance, creating one if
 * none is held, and returns it. Edits therefore land on the object passed to SetResource.
 */
namespace PrireNor.PM.UI.Controls.Property
{
    using PrireNor.PM.BusinessEntities.BPMN20;
    using PrireNor.PM.BusinessEntities.Util;
    using PrireNor.PM.Resources.UI.Controls;
    using PrireNor.PM.UI.Controls.Common;

    
    public class ParticipantEditor :System.Windows.Forms.UserControl
    {
        private Resource _resource;
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panelEx;
        private DevComponents.DotNetBar.LabelX ultraLabel1;
        private DevComponents.DotNetBar.Controls.TextBoxX uteName;
        private DevComponents.DotNetBar.LabelX ulName;
        private DevComponents.DotNetBar.LabelX ulType;
        private DevComponents.DotNetBar.LabelX ulDescription;
        private DevComponents.DotNetBar.Controls.TextBoxX uteDescript;
        private Infragistics.Win.UltraWinEditors.UltraOptionSet uosType;
        private DevComponents.DotNetBar.LabelX ulTypeDescription;

        public ParticipantEditor()
        {
            this.InitializeComponent();
            // The option items exist only after InitializeComponent, so their captions are set
            // here, and Role is preselected.
            this.uosType.CheckedIndex = 0;
            this.uosType.Items[0].DisplayText = CaptionStrings.ParticipantEditor_Rol;
            this.uosType.Items[1].DisplayText = CaptionStrings.ParticipantEditor_Entity;
        }

        public Resource GetResource()
        {
            // With an empty name, a message is shown and the held resource is returned unchanged
            // without reading the other fields. That result is null if nothing was set.
            if (string.IsNullOrEmpty(this.uteName.Text))
            {
                MessageBoxPrireNor.Show(
                    this, Resources.UI.Controls.Messages.ParticipantEditor_EmptyNameError, string.Empty,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return this._resource;
            }

            if (this._resource == null)
            {
                this._resource = new Resource();
            }

            this._resource.DisplayName = this.uteName.Text;
            this._resource.Documentation = this.uteDescript.Text;
            // The BpmnId is recomputed from the display name on every successful call, so renaming
            // the participant also changes its id.
            this._resource.BpmnId = BPMN20ModelUtil.FormatResourceName(this._resource.DisplayName);
            // Index 1 means Entity, and any other index maps to Role.
            if (this.uosType.CheckedIndex == 1)
            {
                this._resource.Type = ResourceRoleType.Entity;
            }
            else
            {
                this._resource.Type = ResourceRoleType.Role;
            }

            return this._resource;
        }

        public void SetResource(Resource value)
        {
            this._resource = value;

            // A null value drops the held resource, but the fields keep their previous text and
            // selection.
            if (value != null)
            {
                this.uteName.Text = this._resource.DisplayName;
                this.uteDescript.Text = this._resource.Documentation;
                if (this._resource.Type == ResourceRoleType.Entity)
                {
                    this.uosType.CheckedIndex = 1;
                }
                else
                {
                    this.uosType.CheckedIndex = 0;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The option set gets its items in the order Role, then Entity. GetResource and
        /// SetResource rely on that order for indices 0 and 1.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParticipantEditor));
            Infragistics.Win.ValueListItem roleItem = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem entityItem = new Infragistics.Win.ValueListItem();
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.ulTypeDescription = new DevComponents.DotNetBar.LabelX();
            this.uosType = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.uteDescript = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.uteName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.ulDescription = new DevComponents.DotNetBar.LabelX();
            this.ulType = new DevComponents.DotNetBar.LabelX();
            this.ulName = new DevComponents.DotNetBar.LabelX();
            this.ultraLabel1 = new DevComponents.DotNetBar.LabelX();
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.uosType).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.ulTypeDescription);
            this.panelEx.Controls.Add(this.uosType);
            this.panelEx.Controls.Add(this.uteDescript);
            this.panelEx.Controls.Add(this.uteName);
            this.panelEx.Controls.Add(this.ulDescription);
            this.panelEx.Controls.Add(this.ulType);
            this.panelEx.Controls.Add(this.ulName);
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // ulTypeDescription
            // 
            resources.ApplyResources(this.ulTypeDescription, "ulTypeDescription");
            this.ulTypeDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ulTypeDescription.Name = "ulTypeDescription";
            this.ulTypeDescription.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.ulTypeDescription.WordWrap = true;
            // 
            // uosType
            // 
            resources.ApplyResources(this.uosType, "uosType");
            this.uosType.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            roleItem.DataValue = "Role";
            entityItem.DataValue = "Entity";
            this.uosType.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            roleItem,
            entityItem});
            this.uosType.ItemSpacingHorizontal = 20;
            this.uosType.Name = "uosType";
            // 
            // uteDescript
            // 
            this.uteDescript.AcceptsReturn = true;
            resources.ApplyResources(this.uteDescript, "uteDescript");
            this.uteDescript.Border.Class = "TextBoxBorder";
            this.uteDescript.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.uteDescript.ButtonCustom.DisplayPosition = (int)resources.GetObject("uteDescript.ButtonCustom.DisplayPosition");
            this.uteDescript.ButtonCustom.Image = (System.Drawing.Image)resources.GetObject("uteDescript.ButtonCustom.Image");
            this.uteDescript.ButtonCustom.Text = resources.GetString("uteDescript.ButtonCustom.Text");
            this.uteDescript.ButtonCustom2.DisplayPosition = (int)resources.GetObject("uteDescript.ButtonCustom2.DisplayPosition");
            this.uteDescript.ButtonCustom2.Image = (System.Drawing.Image)resources.GetObject("uteDescript.ButtonCustom2.Image");
            this.uteDescript.ButtonCustom2.Text = resources.GetString("uteDescript.ButtonCustom2.Text");
            this.uteDescript.Name = "uteDescript";
            // 
            // uteName
            // 
            resources.ApplyResources(this.uteName, "uteName");
            this.uteName.Border.Class = "TextBoxBorder";
            this.uteName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.uteName.ButtonCustom.DisplayPosition = (int)resources.GetObject("uteName.ButtonCustom.DisplayPosition");
            this.uteName.ButtonCustom.Image = (System.Drawing.Image)resources.GetObject("uteName.ButtonCustom.Image");
            this.uteName.ButtonCustom.Text = resources.GetString("uteName.ButtonCustom.Text");
            this.uteName.ButtonCustom2.DisplayPosition = (int)resources.GetObject("uteName.ButtonCustom2.DisplayPosition");
            this.uteName.ButtonCustom2.Image = (System.Drawing.Image)resources.GetObject("uteName.ButtonCustom2.Image");
            this.uteName.ButtonCustom2.Text = resources.GetString("uteName.ButtonCustom2.Text");
            this.uteName.Name = "uteName";
            // 
            // ulDescription
            // 
            resources.ApplyResources(this.ulDescription, "ulDescription");
            this.ulDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ulDescription.Name = "ulDescription";
            this.ulDescription.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ulType
            // 
            resources.ApplyResources(this.ulType, "ulType");
            this.ulType.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ulType.Name = "ulType";
            this.ulType.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ulName
            // 
            resources.ApplyResources(this.ulName, "ulName");
            this.ulName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ulName.Name = "ulName";
            this.ulName.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ultraLabel1
            // 
            resources.ApplyResources(this.ultraLabel1, "ultraLabel1");
            this.ultraLabel1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ultraLabel1.Name = "ultraLabel1";
            // 
            // ParticipantEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panelEx);
            this.MinimumSize = new System.Drawing.Size(320, 130);
            this.Name = "ParticipantEditor";
            this.panelEx.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.uosType).EndInit();
            this.ResumeLayout(false);
        }
    }
}
