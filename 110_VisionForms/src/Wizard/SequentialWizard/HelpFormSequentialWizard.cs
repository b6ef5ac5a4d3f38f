using System;
using System.ComponentModel;
using System.Windows.Forms;
using Vision.Util.String;

namespace Vision.Forms.Wizard.SequentialWizard
{
    /// <summary>
    /// Help form hosting a sequential wizard: its pages (PagesContainer) are shown one after the
    /// other; Finish accepted by the last page closes the form with OK, Cancel closes it with Cancel.
    /// </summary>
    public class HelpFormSequentialWizard : HelpForm
    {
        protected CtrlSequentialWizard ctrlWizard;
        protected Vision.Forms.Controls.CtrlDialogPanel pnlDialogMoreInfo;

        public HelpFormSequentialWizard()
        {
            InitializeComponent();
            ctrlWizard.PageChanged += (s, e) => OnPageChanged(e);
            ctrlWizard.Finished += (s, e) => OnFinish();
            ctrlWizard.Cancelled += (s, e) => OnCancel();
        }

        /// <summary>
        /// The wizard control holding the pages.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CtrlSequentialWizard PagesContainer
        {
            get { return ctrlWizard; }
        }

        [Browsable(true), Category("Wizard")]
        public bool EnabledFinish
        {
            get { return ctrlWizard.EnabledFinish; }
            set { ctrlWizard.EnabledFinish = value; }
        }

        /// <summary>
        /// Raised after the wizard showed another page.
        /// </summary>
        protected virtual void OnPageChanged(PageChangeEventArgs e)
        {
        }

        /// <summary>
        /// The current page accepted Finish: the form closes with OK.
        /// </summary>
        protected virtual void OnFinish()
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// The user pressed Cancel: the form closes with Cancel.
        /// </summary>
        protected virtual void OnCancel()
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.ctrlWizard = new CtrlSequentialWizard();
            this.pnlDialogMoreInfo = new Vision.Forms.Controls.CtrlDialogPanel();
            this.SuspendLayout();
            this.ctrlWizard.Dock = DockStyle.Fill;
            this.ctrlWizard.Name = "ctrlWizard";
            this.pnlDialogMoreInfo.Dock = DockStyle.Top;
            this.pnlDialogMoreInfo.Name = "pnlDialogMoreInfo";
            this.pnlDialogMoreInfo.Visible = false;
            this.Controls.Add(this.ctrlWizard);
            this.Controls.Add(this.pnlDialogMoreInfo);
            this.pboxHelp.BringToFront();
            this.Name = "HelpFormSequentialWizard";
            this.ResumeLayout(false);
        }
    }
}
