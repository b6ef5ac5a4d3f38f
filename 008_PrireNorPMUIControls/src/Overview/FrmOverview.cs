/*
 * Shows a whole diagram scaled to fit an Overview pan control inside a tool window that is hidden
 * rather than closed, so it can be reused. Setting Diagram while visible attaches it and zooms to
 * fit; setting it while hidden, or closing, detaches it.
 */
using Crainiate.ERM4;using DevComponents.DotNetBar;using System;using System.Windows.Forms;using System.ComponentModel;
namespace PrireNor.PM.UI.Controls.Overview{public class FrmOverview:Office2007Form{public FrmOverview(){InitializeComponent();}public Diagram Diagram{ set { if (this.Visible) { this.panControl.Diagram = value; if (this.panControl.Diagram != null) { //Calulate the panControl zoom that fits best
    // Picks the smaller ratio so both sides fit, e.g. panel 300x200, diagram 600x800: 0.5 vs 0.25,
    // so Zoom becomes 25.
    float widthzoom = (float)this.panControl.Width / value.DiagramSize.Width; float heightzoom = (float)this.panControl.Height / value.DiagramSize.Height; if (widthzoom < heightzoom) { this.panControl.Zoom = widthzoom * 100; } else { this.panControl.Zoom = heightzoom * 100; }

                        this.panControl.DiagramSize = value.Size;
                    }
                }
                else
                {
                    // A hidden window keeps no diagram, so Diagram must be set again after it is
                    // shown.
                    this.panControl.Diagram = null;
                }

                this.panControl.Refresh();  
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling keeps this form alive for reuse; it is then put in the same state as a
            // hidden set.
            e.Cancel = true;
            this.Visible = false;
            this.panControl.Diagram = null;
        }

        private System.ComponentModel.IContainer components;
        private Overview panControl;
        private PanelEx panelEx;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmOverview));
            this.panelEx = new PanelEx();
            this.panControl = new Overview();
            this.panelEx.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.panControl);
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground2;
            this.panelEx.Style.Border = eBorderType.SingleLine;
            this.panelEx.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // panControl
            // 
            resources.ApplyResources(this.panControl, "panControl");
            this.panControl.DiagramSize = new System.Drawing.Size(378, 329);
            this.panControl.Name = "panControl";
            this.panControl.WorkspaceColor = System.Drawing.SystemColors.AppWorkspace;
            this.panControl.Zoom = 15F;
            // 
            // FrmOverview
            // 
            resources.ApplyResources(this, "$this");
            this.AllowDrop = true;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.Cursor = Cursors.Default;
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmOverview";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.panelEx.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
