/*
 * Drives WizardInternalPresenter through DoFirst, DoNext, DoBack, DoFinish and DoCancel, the way
 * the window's buttons would. It runs over two chained FakeStep objects and a RecordingWizardView.
 * Tests check the current step key, the recorded steps and messages, the finish and cancel
 * counters and the wizard result. xUnit builds a new instance per test, so each test starts from a
 * fresh s1 → s2 wizard already on s1. The view and presenter reference each other: the presenter
 * is built with the view, and the view is handed the presenter before DoFirst runs.
 */
using Vision.Forms.Wizard.WizardMVP;
using Vision.Forms.Wizard.WizardMVP.UtilSteps.ResultSummary.View.Internal.WinForms;
using Vision.Forms.Wizard.WizardMVP.Wizard.Presenter.Internal;
using Xunit;

namespace Vision.Forms.Tests
{
    /// <summary>
    /// The MVP wizard's presenter driven as its window's buttons drive it, over a recording window.
    /// (The WinForms window itself needs its designer resources, which are not in the tree.)
    /// </summary>
    public class WizardTests
    {
        private readonly FakeStep _s1 = new FakeStep("s1");
        private readonly FakeStep _s2 = new FakeStep("s2");
        private readonly RecordingWizardView _view = new RecordingWizardView();
        private readonly WizardInternalPresenter _wizard;

        public WizardTests()
        {
            // Linking s1 to s2 before the wizard is built makes s2 the only reachable next step;
            // s2 keeps a null Next.
            _s1.Next = _s2;
            _wizard = new WizardInternalPresenter(_view, new FakeWizard(_s1), new ResultSummaryStepView());
            // Must come before DoFirst and any closing call, because the view reads the result and
            // the presenter through this field.
            _view.InternalPresenter = _wizard;
            _wizard.DoFirst();
        }

        /// <summary>
        /// Key of the step model the presenter currently exposes, as the window would show it.
        /// </summary>
        private string Current { get { return _wizard.WizardPresentationModel.PublicWizardStepPresentationModel.Key; } }

        [Fact]
        public void Wizard_runs_from_first_step_through_next_to_finish()
        {
            Assert.Equal("s1", Current);
            Assert.False(_s1.StepPresentationModel.VisibleBack);

            _wizard.DoNext();
            Assert.Equal("s2", Current);
            // Both keys are recorded in order: s1 added by DoFirst, s2 by DoNext.
            Assert.Equal(new[] { "s1", "s2" }, _view.Steps);

            _wizard.DoFinish();
            Assert.Equal(1, _s2.Finished);
            Assert.Equal(1, _view.Closed);
            Assert.Equal(WizardResult.Finish, _wizard.WizardResult.WizardResult);
            // s2's OnFinish put its key into its result object, and the wizard result is expected
            // to carry it.
            Assert.Equal("s2", _wizard.WizardResult.ResultObject);
        }

        [Fact]
        public void Next_at_last_step_and_back_at_first_step_stay_where_they_are()
        {
            _wizard.DoNext();
            _wizard.DoNext(); // s2 has no next step
            Assert.Equal("s2", Current);
            // A Next with nowhere to go is silent: no message box is shown.
            Assert.Empty(_view.Messages);

            _wizard.DoBack();
            Assert.Equal("s1", Current);
            // Going back removed s2 from the recorded steps.
            Assert.Equal(new[] { "s1" }, _view.Steps);

            _wizard.DoBack(); // no history left: the first step stays
            Assert.Equal("s1", Current);
            Assert.False(_wizard.WizardPresentationModel.PublicWizardStepPresentationModel.VisibleBack);
        }

        [Fact]
        public void Failed_validation_keeps_the_step_and_tells_the_reason_when_there_is_one()
        {
            _s1.NextValid = false;
            _s1.Reason = "Choose a folder";
            _wizard.DoNext();
            Assert.Equal("s1", Current);
            // The reason is shown with the Next caption through ShowMessageBox.
            Assert.Equal(new[] { "Next:Choose a folder" }, _view.Messages);

            _s1.FinishValid = false;
            _s1.Reason = string.Empty;
            _wizard.DoFinish();
            // Failing with an empty reason adds no second message, and the wizard neither finishes
            // the step, closes, nor sets a result.
            Assert.Single(_view.Messages);
            Assert.Equal(0, _view.Closed);
            Assert.Equal(0, _s1.Finished);
            Assert.Equal(WizardResult.None, _wizard.WizardResult.WizardResult);
        }

        [Fact]
        public void Declined_cancel_question_keeps_the_wizard_open()
        {
            _s1.StepPresentationModel.ShowCancelMessage = true;
            _s1.StepPresentationModel.CancelMessage = "Leave?";
            _view.AnswerYes = false;

            _wizard.DoCancel();

            // The question was asked with the step's own cancel message under the Cancel caption.
            Assert.Equal(new[] { "Cancel?Leave?" }, _view.Messages);
            Assert.Equal(0, _s1.Cancelled);
            // Declining must neither cancel the step nor close the window by either path.
            Assert.Equal(0, _view.Closed + _view.ClosedByCancel);
        }

        [Fact]
        public void Step_asking_for_summary_goes_to_the_summary_page_with_its_text()
        {
            _s1.StepPresentationModel.ExecuteSummary = true;
            _wizard.DoNext();

            // The summary page reports the key resultSummary. The cast expects CurrentStepView to
            // be the ResultSummaryStepView passed to the constructor.
            Assert.Equal("resultSummary", Current);
            var summary = (ResultSummaryStepView)_wizard.CurrentStepView;
            Assert.Equal("2 files shared", summary.SummaryText);
            // On the summary page, Summary is disabled and Close is enabled.
            Assert.False(_wizard.WizardPresentationModel.PublicWizardStepPresentationModel.EnableSummary);
            Assert.True(_wizard.WizardPresentationModel.PublicWizardStepPresentationModel.EnableClose);
        }
    }
}
