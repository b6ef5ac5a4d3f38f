/*
 * Hosts one fill-docked DotNetBar expandable panel and sizes itself around the content placed in
 * that panel. Adding a child sets the height to the child's height plus the minimum height and
 * subscribes to the child's size changes; removing a child unsubscribes. Expanding or collapsing
 * the panel, and later child resizes while expanded, recompute the height from the panel's
 * Controls. Callers therefore add content through ModelerControls before toggling Expanded.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    public class ExpandableGroupBox : UserControl
    {
        private System.ComponentModel.IContainer components;
        public DevComponents.DotNetBar.ExpandablePanel expandablePanel;
        /// <summary>
        /// Height used when collapsed, and the allowance added to a child's height when one is
        /// added; the constructor sets it to 30.
        /// </summary>
        private int _minimunHeight;

        /// <summary>
        /// Se libera el componente
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Se inicializa el contenedor
        /// </summary>
        private void InitializeComponent()
        {
            this.expandablePanel = new DevComponents.DotNetBar.ExpandablePanel();
            this.SuspendLayout();
            // 
            // expandablePanel
            // 
            // 
            // 
            // 
            this.expandablePanel.CanvasColor = System.Drawing.SystemColors.Control;
            this.expandablePanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.expandablePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.expandablePanel.Location = new System.Drawing.Point(0, 0);
            this.expandablePanel.Name = "expandablePanel";
            this.expandablePanel.Size = new System.Drawing.Size(341, 31);
            this.expandablePanel.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.expandablePanel.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.expandablePanel.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.expandablePanel.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemBorder;
            this.expandablePanel.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.expandablePanel.Style.GradientAngle = 90;
            this.expandablePanel.TabIndex = 0;
            // 
            // 
            // 
            this.expandablePanel.TitleStyle.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.expandablePanel.TitleStyle.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.expandablePanel.TitleStyle.Border = DevComponents.DotNetBar.eBorderType.RaisedInner;
            this.expandablePanel.TitleStyle.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.expandablePanel.TitleStyle.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.expandablePanel.TitleStyle.GradientAngle = 90;
            this.expandablePanel.TitleStyle.MarginLeft = 5;
            this.expandablePanel.TitleText = "Title Bar";
            this.expandablePanel.ExpandedChanged += new DevComponents.DotNetBar.ExpandChangeEventHandler(this.expandablePanel_ExpandedChanged);
            this.expandablePanel.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.expandablePanel_ControlAdded);
            this.expandablePanel.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.expandablePanel_ControlRemoved);
            // 
            // ExpandableGroupBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.expandablePanel);
            this.Name = "ExpandableGroupBox";
            this.Size = new System.Drawing.Size(341, 31);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Se define si el expandablePanel está expandido
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool Expanded
        {
            // Write-only; setting true reads Controls[0], so the panel needs at least one child by
            // then.
            set
            {
                expandablePanel.Expanded = value;
                if (value)
                    this.expandablePanel.Controls[0].Visible = true; //Actualiza el valor de visible en el ModelerControl
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string GroupText
        {
            // Write-only; the text goes straight to the panel's title bar.
            set { expandablePanel.TitleText = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Control.ControlCollection ModelerControls
        {
            // Content added here triggers expandablePanel_ControlAdded, which resizes this
            // control.
            get { return this.expandablePanel.Controls; }//Obtiene el contenedor
        }

        public int MinimunHeight
        {
            get { return _minimunHeight; }
            set { _minimunHeight=value; }
        }

        /// <summary>
        /// Se construye
        /// </summary>
        public ExpandableGroupBox()
        {
            InitializeComponent();
            _minimunHeight = 30;
        }
        
        /// <summary>
        /// Se realiza el cambio de la propiedad del Expandable
        /// </summary>
        private void expandablePanel_ExpandedChanged(object sender, DevComponents.DotNetBar.ExpandedChangeEventArgs e)
        {
            if (expandablePanel.Expanded)
            {
                // With any other number of children, expanding leaves the height unchanged; with
                // children 120 and 30 pixels tall the height becomes 150.
                if (this.expandablePanel.Controls != null && this.expandablePanel.Controls.Count == 2) // Solo funciona para controles que son de esta forma
                {
                    this.Height = this.expandablePanel.Controls[0].Height + this.expandablePanel.Controls[1].Height;
                    this.expandablePanel.Controls[0].Visible = true;//Coloca el panel que es visible 
                }
            }
            else
            {
                // Collapsing sets both this control and the inner panel to the minimum, 30 by
                // default, however many children there are.
                this.Height = _minimunHeight; //Coloca la altura mínima
                this.expandablePanel.Height = _minimunHeight; //Neutraliza la altura del panel
            }
        }
        
        /// <summary>
        /// Se adiciona el control
        /// </summary>
        private void expandablePanel_ControlAdded(object sender, ControlEventArgs e)
        {
            // A 200-pixel child with the default minimum makes this control 230 tall, whether or
            // not the panel is expanded.
            this.Height = e.Control.Height + _minimunHeight;
            e.Control.SizeChanged += new EventHandler(Control_SizeChanged);
        }

        /// <summary>
        /// Se retira el control
        /// </summary>
        private void expandablePanel_ControlRemoved(object sender, ControlEventArgs e)
        {
            // A control moved to another group no longer resizes this one, which may be disposed.
            e.Control.SizeChanged -= new EventHandler(Control_SizeChanged);
        }
        
        /// <summary>
        /// Se redimensiona el control
        /// </summary>
        private void Control_SizeChanged(object sender, EventArgs e)
        {
            // While expanded, whichever child raised the event, the height follows Controls[0].
            if (expandablePanel.Expanded && this.Height != this.expandablePanel.Controls[0].Height + _minimunHeight)
            {
                // If Controls[0] grows to 250 pixels, the height becomes 280 with the default
                // minimum; while collapsed nothing changes.
                this.Height = this.expandablePanel.Controls[0].Height + _minimunHeight;
            }
        }
    }
}
