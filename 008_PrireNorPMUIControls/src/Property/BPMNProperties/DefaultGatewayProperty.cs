/*
 * Shows a drop-down for choosing a gateway's default gate. The first entry stands for no default,
 * followed by one entry per gate passed to the constructor, each holding its gate in the item's
 * Tag. DefaultGate reads the Tag of the selected entry and is set by searching the entries for a
 * matching Tag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

using DevComponents.DotNetBar;

using PrireNor.PM.Resources.General;

using PrireNor.PM.BusinessEntities.BPMN;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    public class DefaultGatewayProperty : UserControl
    {
        #region Properties

        public PrireNor.PM.BusinessEntities.BPMN.Gate DefaultGate
        {
            get
            {
                // The None entry is added without a Tag, so with it selected the getter returns
                // null.
                return (PrireNor.PM.BusinessEntities.BPMN.Gate)this.uceDefaultGate.SelectedItem.Tag;
            }
            set
            {
                SelectDefaultGate(value);
            }
        }

        #endregion

        #region Constructors

        public DefaultGatewayProperty(List<PrireNor.PM.BusinessEntities.BPMN.Gate> gates)
        {
            InitializeComponent();

            this.uceDefaultGate.Items.Add(PropertiesStrings.None);
            this.uceDefaultGate.SelectedIndex = 0;

            String sGate;
            foreach (PrireNor.PM.BusinessEntities.BPMN.Gate gate in gates)
            {
                // A gate with no outgoing flow, or with a flow whose name is null or empty, shows
                // the generic sequence-flow text; a flow named "Approved" shows "Approved".
                sGate = PropertiesStrings.SequenceFlow;
                if (gate.OutgoingSequenceFlowRef != null)
                    if ((gate.OutgoingSequenceFlowRef.Name != null) && (gate.OutgoingSequenceFlowRef.Name != ""))
                        sGate = gate.OutgoingSequenceFlowRef.Name;

                // The gate's Id becomes the item value and the gate itself the Tag, which links
                // items back to gates.
                this.uceDefaultGate.Items.Add(gate.Id, sGate).Tag = gate;
            }
        }

        #endregion

        #region Methods

        private void SelectDefaultGate(PrireNor.PM.BusinessEntities.BPMN.Gate gate)
        {
            // Scans every item without stopping, so a gate listed twice ends on its last entry.
            // With no match the selection is left unchanged; null matches the untagged None entry.
            foreach (ValueListItem item in this.uceDefaultGate.Items)
            {
                if ((PrireNor.PM.BusinessEntities.BPMN.Gate)item.Tag == gate)
                {
                    this.uceDefaultGate.SelectedItem = item;
                }
            }
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        #region Declarations

        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panelEx;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor uceDefaultGate;
        private DevComponents.DotNetBar.LabelX ulDefaultGate;

        #endregion

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DefaultGatewayProperty));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.uceDefaultGate = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ulDefaultGate = new DevComponents.DotNetBar.LabelX();
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uceDefaultGate)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.uceDefaultGate);
            this.panelEx.Controls.Add(this.ulDefaultGate);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // uceDefaultGate
            // 
            this.uceDefaultGate.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uceDefaultGate.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            resources.ApplyResources(this.uceDefaultGate, "uceDefaultGate");
            this.uceDefaultGate.Name = "uceDefaultGate";
            // 
            // ulDefaultGate
            // 
            resources.ApplyResources(this.ulDefaultGate, "ulDefaultGate");
            this.ulDefaultGate.Name = "ulDefaultGate";
            this.ulDefaultGate.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // DefaultGatewayProperty
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.Name = "DefaultGatewayProperty";
            this.panelEx.ResumeLayout(false);
            this.panelEx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uceDefaultGate)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
