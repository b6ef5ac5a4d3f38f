/*
 * A property editor for a script text. Value reads and writes the inline text box directly. The
 * zoom button opens a larger dialog editor, and its result replaces the box text only when the
 * dialog returns OK. Entering the box converts every line ending to CRLF. Clicking the help
 * picture attaches an information tooltip to it.
 */
using System.Windows.Forms;
using PrireNor.PM.Resources;

using Infragistics.Win.UltraWinToolTip;
using ToolTipImage = Infragistics.Win.ToolTipImage;
using PrireNor.PM.UI.Controls.Common;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    public partial class ScriptProperty : UserControl
    {

        public string Value
        {
            get { return uteText.Text; }
            set { uteText.Text = value; }
        }

        public ScriptProperty()
        {
            InitializeComponent();
        }

        private void btnZoom_Click(object sender, System.EventArgs e)
        {
            this.uteText.Text = TextArea(this.uteText.Text);
        }

        /// <summary>
        /// Edits a copy of value in a multiline text box hosted by ControlDialog. On any result
        /// other than OK the original value comes back unchanged, so btnZoom_Click can assign the
        /// result without checking.
        /// </summary>
        private string TextArea(string value)
        {
            string value2 = value;
            using (ControlDialog dialog = new ControlDialog())
            {
                dialog.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.EditFields;
                dialog.MaximizeBox = true;
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.MinimumSize = new System.Drawing.Size(500, 500);

                DevComponents.DotNetBar.Controls.TextBoxX txt = new DevComponents.DotNetBar.Controls.TextBoxX();
                txt.Multiline = true;
                txt.Height = 75;
                txt.Text = value2;
                txt.AcceptsReturn = true;
                dialog.Control = txt;

                // txt.Text is read before the using block disposes the dialog, so the edited text
                // is still available here.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    value2 = txt.Text;
                }
            }
            return value2;
        }

        /// <summary>
        /// Converts every line ending to CRLF in two passes. For "a\nb" the first pass finds
        /// nothing and the second gives "a\r\nb". For "a\r\nb" the first pass gives "a\nb" and the
        /// second gives "a\r\nb" again. Collapsing first keeps existing CRLF pairs from turning
        /// into "\r\r\n".
        /// </summary>
        private void uteText_Enter(object sender, System.EventArgs e)
        {
            DevComponents.DotNetBar.Controls.TextBoxX text = (DevComponents.DotNetBar.Controls.TextBoxX)sender;
            if (text.Text.Contains("\r\n"))
            {
                text.Text = text.Text.Replace("\r\n", "\n");
            }
            if (text.Text.Contains("\n"))
            {
                text.Text = text.Text.Replace("\n", "\r\n");
            }
        }

        private void CreateTooltip(Control control, string textTitle, string text)
        {
            HelpAttribute attribute = new HelpAttribute(text, ToolTipImage.Information, textTitle, panelEx.Style.BackColor1.Color, panelEx.Style.BackColor2.Color);
            this.ultraToolTipManager1.SetUltraToolTip(control, attribute);
        }

        /// <summary>
        /// Each click registers the tooltip again for the clicked picture, tinted with the panel's
        /// two background colours.
        /// </summary>
        private void upbScript_MouseClick(object sender, MouseEventArgs e)
        {
            CreateTooltip((Control)sender, "Script", PrireNor.PM.Resources.UI.Controls.HelpAttributes.ScriptDescription);
        }
    }
}
