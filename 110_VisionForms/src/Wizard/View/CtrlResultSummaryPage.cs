using System.Windows.Forms;

namespace Vision.Forms.Wizard.View
{
    /// <summary>
    /// Closing page of CtrlWizard that shows a summary text; Close is offered instead of Next.
    /// </summary>
    public class CtrlResultSummaryPage : CtrlWizardPage, IWizardStepView
    {
        private readonly Label _lblSummary;

        public CtrlResultSummaryPage()
        {
            _lblSummary = new Label { Dock = DockStyle.Fill };
            pnlPageContents.Controls.Add(_lblSummary);
            EnabledNext = false;
            VisibledNext = false;
            EnabledClose = true;
        }

        public string SummaryText
        {
            get { return _lblSummary.Text; }
            set { _lblSummary.Text = value; }
        }

        public bool IsPostBack { get; set; }

        public void OnLoadPage()
        {
        }

        public void SetResponseToModel()
        {
        }
    }
}
