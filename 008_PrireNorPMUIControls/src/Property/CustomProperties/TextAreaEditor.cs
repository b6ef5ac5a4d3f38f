/*
 * Wraps a text box and a small link label in a user control that serves as a property editor.
 * Write-only setters switch between single-line and multi-line sizes and turn on a web-link or
 * file-link mode. Those modes show the label with an icon and put preset text in the box. Clicking
 * the label passes the current text to OS.OpenUrl, and the inner box's focus changes are raised
 * again as the control's own focus events.
 */
using System;
using PrireNor.PM.UI.Controls.Common;
using Infragistics.Win;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.Resources.UI.Controls;
using System.Windows.Forms;
using System.ComponentModel;

namespace PrireNor.PM.UI.Controls.Property.CustomProperties
{
    /// <summary>Shows a text editor that can also open its content as a link or a file.</summary>
    public partial class TextAreaEditor : System.Windows.Forms.UserControl
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="T:TextAreaEditor"/> class.
        /// </summary>
        public TextAreaEditor()
        {
            // This must run first, because the tooltip below is attached to linkLabel1, which
            // InitializeComponent creates.
            InitializeComponent();

            // Add tooltips
            ControlTooltip tooltip = new ControlTooltip();
            // This default tooltip shows a hand cursor over the link label; a true IsFileLinked
            // attaches another tooltip to the label with the file caption.
            tooltip.Text = CaptionStrings.TextAreaEditor_TooltipButton;
            tooltip.ToolTipTitleAppearance.Cursor = Cursors.Hand;
            tooltip.Appearance.Cursor = Cursors.Hand;
            tooltip.UseAppStyling = true;
            tooltip.Control = this.linkLabel1;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Sets the is multi line.
        /// </summary>
        /// <value>The is multi line.</value>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public Boolean IsMultiline
        {
            set
            {
                this.uteField.Multiline = value;
                // The sizes are fixed pixel pairs (control/box): 26/21 for one line and 74/70 for
                // multiline.
                if (!value)
                {
                    this.Height = 26;
                    this.uteField.Height = 21;
                }
                else
                {
                    this.Height = 74;
                    this.uteField.Height = 70;
                }
            }
        }

        /// <summary>
        /// Sets the message.
        /// </summary>
        /// <value>The message.</value>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public string Message
        {
            set
            {

                // Null or empty leaves any existing tooltip in place; each non-empty value
                // attaches a new ControlTooltip to the text box.
                if (value != null && value != "")
                {
                    ControlTooltip tooltip = new ControlTooltip();

                    tooltip.Text = value;
                    tooltip.Control = this.uteField;
                }
            }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public override string Text
        {
            get
            {
                // Text reads and writes the inner box, not the user control's own Text, so callers
                // see the edited content.
                return this.uteField.Text;
            }
            set
            {
                this.uteField.Text = value;
            }
        }

        /// <summary>
        /// Sets the is link.
        /// </summary>
        /// <value>The is link.</value>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public Boolean IsLink
        {
            set
            {
                // The visibility check limits the 25-pixel narrowing, which makes room for the
                // label, to the first time the label is shown.
                if (value && !this.linkLabel1.Visible)
                {
                    this.linkLabel1.Visible = true;
                    this.linkLabel1.Image = Images.earth_network;
                    this.uteField.Width -= 25;
                }
                // This runs for true and false alike, so any current text is replaced by the
                // preset.
                this.uteField.Text = "http://";
            }
        }

        /// <summary>
        /// Sets the is file linked.
        /// </summary>
        /// <value>The is file linked.</value>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public Boolean IsFileLinked
        {
            set
            {
                // A false value does nothing here; there is no visibility check, so each true
                // value narrows the box by another 25 pixels and adds another tooltip.
                if (value)
                {
                    this.linkLabel1.Visible = true;
                    this.uteField.Text = "c://";

                    ControlTooltip tooltip = new ControlTooltip();

                    tooltip.Text = CaptionStrings.ActionType_File;
                    tooltip.ToolTipTitleAppearance.Cursor = Cursors.Hand;
                    tooltip.Appearance.Cursor = Cursors.Hand;
                    tooltip.UseAppStyling = true;
                    tooltip.Control = this.linkLabel1;

                    this.linkLabel1.Image = Images.folder;
                    this.uteField.Width -= 25;
                }
            }
        }


        /// <summary>
        /// Gets or sets the is read only.
        /// </summary>
        /// <value>The is read only.</value>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public Boolean IsReadOnly
        {
            get
            {
                // Read-only is stored as the inner box's Enabled flag, so a read-only editor has a
                // disabled box that cannot take focus.
                return !this.uteField.Enabled;
            }
            set
            {
                this.uteField.Enabled = !value;
            }
        }

        #endregion

        #region Events

        private void btnLink_Click(object sender, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.uteField.Text))
            {
                OS.OpenUrl(this.uteField.Text);
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.uteField.Text))
            {
                OS.OpenUrl(this.uteField.Text);
            }
        }

        #endregion

        private void uteField_Enter(object sender, System.EventArgs e)
        {
            // Relaying the inner box's Enter and Leave makes focus handlers on this control fire
            // when the user moves into or out of the text box.
            this.OnGotFocus(System.EventArgs.Empty);
        }

        private void uteField_Leave(object sender, System.EventArgs e)
        {
            this.OnLostFocus(System.EventArgs.Empty);
        }
    }
}
