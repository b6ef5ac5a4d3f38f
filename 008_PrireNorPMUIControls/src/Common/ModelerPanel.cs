#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace PrireNor.PM.UI.Controls.Common
{
    /// <summary>
    /// Modeler panel with a label, a help icon and a hosted control
    /// </summary>
    public partial class ModelerPanel : UserControl
    {
        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public ModelerPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the hosted control
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get
            {
                // Only the first child counts as the hosted control; null when nothing is hosted.
                if (this.panControl.Controls != null && this.panControl.Controls.Count > 0)
                {
                    return this.panControl.Controls[0];
                }

                return null;
            }
            set
            {
               
                // The panel only grows, never shrinks. For example, a 40-high control makes the
                // panel 48 high, while one of 22 or less leaves the height unchanged.
                if (value.Height > 22)
                {
                    this.Height = value.Height + 8;
                }
                // A hosted control that is replaced is removed but not disposed.
                this.panControl.Controls.Clear();
                this.panControl.Controls.Add(value);
                value.Location = new Point(1, 1);
                // The control is inset by 1 and made 4 narrower than the panel. The right anchor
                // keeps that margin when the panel resizes.
                value.Width = this.panControl.Width - 4;
                value.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                
            }
        }

        /// <summary>
        /// Sets the label
        /// </summary>
        public string  Label
        {
            set
            {
                this.ultraLabel1.Text = value;
            }
         }
        private string helpText = "";
        /// <summary>
        /// Sets the HelpText
        /// </summary>
        public string HelpText
        {
            set
            {
                helpText = value; 
                // The tooltip is attached to the help icon, not to the label.
                DevComponents.DotNetBar.SuperTooltipInfo info = new DevComponents.DotNetBar.SuperTooltipInfo("", string.Empty, value, null, null, DevComponents.DotNetBar.eTooltipColor.Lemon, true, false, new System.Drawing.Size(0, 0));
                this.superTooltip1.SetSuperTooltip(this.pbHelp, info);
            }
        }

        /// <summary>
        /// Set the Dock property for the controls
        /// </summary>
        public bool CenterControl
        {
            set
            {
                // The control panel is docked to fill whichever value is assigned; only the
                // label's visibility depends on it.
                this.panLabel.Visible = !value;
                this.panControl.Dock = DockStyle.Fill;
            }
        }

        /// <summary>
        /// Clean the controls
        /// </summary>
        public void ClearControls()
        {
            this.panControl.Controls.Clear();
            this.ultraLabel1.Text = string.Empty;
        }
        #endregion

        /// <summary>
        /// Resize the controls
        /// </summary>
        /// <param name="width"></param>
        public void setPanelSize(int width)
        {
        }

        /// <summary>
        /// Control size changed
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            
            // A fixed 130-wide label column; for example, a width of 400 leaves 270 for the
            // control, matching the designer sizes.
            this.panLabel.Width = 130;
            this.panControl.Location = new Point(130, this.panControl.Location.Y);
            this.panControl.Width = this.Width - 130;
        }
    }
}
