using System.Windows.Forms;
using Vision.Forms;

namespace Vision.Util.String
{
    /// <summary>
    /// Base dialog form: centres on its parent, carries the help icon (hidden through
    /// IsHelpIconVisible) and can be shown on the parent's thread.
    /// </summary>
    public class HelpForm : Form
    {
        protected PictureBox pboxHelp;

        public HelpForm()
        {
            this.pboxHelp = new PictureBox();
            this.pboxHelp.Name = "pboxHelp";
            this.pboxHelp.Size = new System.Drawing.Size(23, 22);
            this.pboxHelp.Cursor = Cursors.Hand;
            this.pboxHelp.TabStop = false;
            this.Controls.Add(this.pboxHelp);
            this.KeyPreview = true;
            this.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Shows or hides the help icon of the form.
        /// </summary>
        public bool IsHelpIconVisible
        {
            get { return pboxHelp.Visible; }
            set { pboxHelp.Visible = value; }
        }

        /// <summary>
        /// Shows the help of the given topic.
        /// </summary>
        protected void ShowDynamicHelp(string sTopic)
        {
            CDynamicHelp.ShowDynamicHelp(sTopic);
        }

        /// <summary>
        /// Marshals ShowDialog onto the thread that owns the parent form; Invoke blocks until the
        /// dialog closes and returns its result.
        /// </summary>
        public DialogResult ShowDialogInParentThread(Form frmParentForm)
        {
            return (DialogResult)frmParentForm.Invoke(new ShowDialogDelegate(this.ShowDialog));
        }
    }
}
