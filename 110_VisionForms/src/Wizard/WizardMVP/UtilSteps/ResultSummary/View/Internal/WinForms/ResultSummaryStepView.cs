/*
 * Fills the step with a read-only, scrollable text box that shows SummaryText, and creates its own
 * presenter, handing itself to it. Both Presenter properties and PresentationModel go through that
 * one presenter.
 */
using System.Windows.Forms;
using PrireNor.Commons.MVP;
using Vision.Forms.Wizard.WizardMVP.Step.PresentationModel;
using Vision.Forms.Wizard.WizardMVP.Step.Presenter;
using Vision.Forms.Wizard.WizardMVP.Step.View;
using Vision.Forms.Wizard.WizardMVP.UtilSteps.ResultSummary.Presenter.Internal;

namespace Vision.Forms.Wizard.WizardMVP.UtilSteps.ResultSummary.View.Internal.WinForms
{
    /// <summary>
    /// View of the summary step: shows the summary text; it builds its own presenter.
    /// </summary>
    public class ResultSummaryStepView : UserControl, IWizardStepView
    {
        private readonly TextBox _txtSummary;
        private readonly ResultSummaryStepInternalPresenter _presenter;

        public ResultSummaryStepView()
        {
            _txtSummary = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            this.Controls.Add(_txtSummary);
            // Created after the text box is added, so SummaryText already works if the presenter
            // uses it while being built.
            _presenter = new ResultSummaryStepInternalPresenter(this);
        }

        public string SummaryText
        {
            get { return _txtSummary.Text; }
            set { _txtSummary.Text = value; }
        }

        public IWizardStepPresenter Presenter
        {
            get { return _presenter; }
        }

        IPresenter IView.Presenter
        {
            get { return _presenter; }
        }

        public IPresentationModel PresentationModel
        {
            get { return _presenter.StepPresentationModel; }
            // The cast throws InvalidCastException for a model of any other type; null passes
            // through.
            set { _presenter.StepPresentationModel = (WizardStepPresentationModel)value; }
        }

        public void RefreshView()
        {
        }
    }
}
