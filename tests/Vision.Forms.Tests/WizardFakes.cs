/*
 * Supplies recording test doubles for the MVP wizard. RecordingWizardView logs added step keys and
 * message-box text. FakeStep objects get their next step and validation answers set per test,
 * FakeSummaryPresenter carries fixed text, and FakeWizard hands the presenter its first step and
 * summary presenter. RecordingWizardView reads its result back through InternalPresenter, so that
 * field must be set before any call that closes the window. FakeStep chains steps through Next and
 * counts cancel and finish calls, so tests can check what the presenter did without showing a
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PrireNor.Commons.MVP;
using Vision.Forms.Wizard.WizardMVP;
using Vision.Forms.Wizard.WizardMVP.Step.PresentationModel;
using Vision.Forms.Wizard.WizardMVP.Step.Presenter;
using Vision.Forms.Wizard.WizardMVP.Step.View;
using Vision.Forms.Wizard.WizardMVP.UtilSteps.ResultSummary.PresentationModel;
using Vision.Forms.Wizard.WizardMVP.UtilSteps.ResultSummary.Presenter;
using Vision.Forms.Wizard.WizardMVP.Wizard.PresentationModel;
using Vision.Forms.Wizard.WizardMVP.Wizard.PresentationModel.Internal;
using Vision.Forms.Wizard.WizardMVP.Wizard.Presenter;
using Vision.Forms.Wizard.WizardMVP.Wizard.Presenter.Internal;
using Vision.Forms.Wizard.WizardMVP.Wizard.View.Internal;

namespace Vision.Forms.Tests
{
    /// <summary>Wizard window stand-in that records what the presenter asks of it (no dialog is shown).</summary>
    internal class RecordingWizardView : IWizardInternalView
    {
        /// <summary>
        /// Set by the test after the presenter is built. WizardResult, Presenter and Close all go
        /// through it, so they throw NullReferenceException while it is null.
        /// </summary>
        public IWizardInternalPresenter InternalPresenter;
        /// <summary>
        /// Holds keys in the order AddStep received them. RemoveStep drops the first matching key,
        /// so the list follows the steps the presenter added and removed.
        /// </summary>
        public readonly List<string> Steps = new List<string>();
        /// <summary>
        /// Each entry is the caption, then ':' for a plain message or '?' for a question, then the
        /// text. For example, Next:Choose a folder lets a test tell which kind of box was shown.
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// Returned by ShowMessageBoxQuestion; set it to false to decline the question.
        /// </summary>
        public bool AnswerYes = true;
        /// <summary>
        /// Counts of each closing path; only Close also writes a result.
        /// </summary>
        public int Closed, ClosedByCancel;

        public WizardMVPResult WizardResult { get { return InternalPresenter.WizardResult; } }
        public Size ContainerSize { get; set; }
        public bool EnableClose { get; set; }
        public bool EnableSummary { get; set; }
        public IPresentationModel PresentationModel { get; set; }
        public IPresenter Presenter { get { return InternalPresenter; } }

        public void Initialize(IWizardPresenter presenter) { }
        public void RemoveStepFromContainer(IWizardStepView step) { }
        public void AddStepFromContainer(IWizardStepView step) { }
        public void ChangeStep(IWizardStepView wizardStepView) { }
        public void AddStep(string key, string customName) { Steps.Add(key); }
        public void RemoveStep(string key) { Steps.Remove(key); }
        public void RemoveAllSteps() { Steps.Clear(); }
        public void OnPageChangedInternal(PageChangeEventArgs e) { }
        public void OnBack() { }
        /// <summary>
        /// Writes Close into the presenter's result object; CloseByCancel leaves the result
        /// untouched.
        /// </summary>
        public void Close() { Closed++; InternalPresenter.WizardResult.WizardResult = Vision.Forms.Wizard.WizardMVP.WizardResult.Close; }
        public void CloseByCancel() { ClosedByCancel++; }
        public void ShowMessageBox(string text, string caption) { Messages.Add(caption + ":" + text); }
        /// <summary>
        /// The question is logged before it is answered, so a declined question still appears in
        /// Messages.
        /// </summary>
        public bool ShowMessageBoxQuestion(string text, string caption) { Messages.Add(caption + "?" + text); return AnswerYes; }
        public void RefreshView() { }
        public void Dispose() { }
    }

    internal class FakeStepView : IWizardStepView
    {
        /// <summary>
        /// Holds the step presenter that owns this view; FakeStep creates one for itself in its
        /// constructor.
        /// </summary>
        public FakeStepView(IWizardStepPresenter presenter) { Presenter = presenter; }
        public IWizardStepPresenter Presenter { get; private set; }
        /// <summary>
        /// Explicit implementation, so IView.Presenter returns the same object as the typed
        /// property.
        /// </summary>
        IPresenter IView.Presenter { get { return Presenter; } }
        public IPresentationModel PresentationModel { get; set; }
        public void RefreshView() { }
        public void Dispose() { }
    }

    /// <summary>A step of a test wizard: its next step, its validation answers and the calls it got.</summary>
    internal class FakeStep : IWizardStepPresenter
    {
        /// <summary>
        /// Returned as-is by GetNextStep; null makes this step the last one.
        /// </summary>
        public FakeStep Next;
        /// <summary>
        /// Answers given by ValidateNext and ValidateFinish; both pass by default.
        /// </summary>
        public bool NextValid = true, FinishValid = true;
        /// <summary>
        /// Handed out with either validation answer. It is empty by default, which the validation
        /// test uses for a failure without a message.
        /// </summary>
        public string Reason = string.Empty;
        public int Cancelled, Finished;

        public FakeStep(string key)
        {
            StepPresentationModel = new WizardStepPresentationModel(key);
            View = new FakeStepView(this);
        }

        public IWizardStepView View { get; set; }
        public WizardStepPresentationModel StepPresentationModel { get; set; }
        public WizardStepPresentationModel PresentationModel { get { return StepPresentationModel; } }
        public IWizardPresenterController WizardController { get; set; }

        public IWizardStepPresenter GetNextStep() { return Next; }
        /// <summary>
        /// Always null; no step names a previous one.
        /// </summary>
        public IWizardStepPresenter GetPreviousStep() { return null; }
        public void OnLoadPage() { }
        public void OnCancel() { Cancelled++; }
        /// <summary>
        /// The result object carries the step's key, such as s2, so a test can see which step
        /// finished.
        /// </summary>
        public WizardMVPResult OnFinish() { Finished++; return new WizardMVPResult { ResultObject = StepPresentationModel.Key }; }
        public void OnClose() { }
        public void OnSummary() { }
        public void SetResponseToModel() { }
        public bool ValidateNext(out string reason) { reason = Reason; return NextValid; }
        public bool ValidateFinish(out string reason) { reason = Reason; return FinishValid; }
        public void InitializeView() { }
        public void Dispose() { }
    }

    internal class FakeSummaryPresenter : IResultSummaryStepPresenter, IDisposable
    {
        /// <summary>
        /// Fixed text that the summary test expects to see on the summary page.
        /// </summary>
        public ResultSummaryPresentationModel ResultSummaryStepPresentationModel { get; } = new ResultSummaryPresentationModel { SummaryText = "2 files shared" };
        public IWizardStepPresenter GetPreviousStep() { return null; }
        public void InitializeView() { }
        public void OnLoadPage() { }
        public void OnCancel() { }
        public WizardMVPResult OnFinish() { return new WizardMVPResult(); }
        public void OnClose() { }
        public void Dispose() { }
    }

    internal class FakeWizard : IWizardPresenter
    {
        private readonly FakeStep _first;
        /// <summary>
        /// Public so tests can reach the same summary presenter the wizard hands out.
        /// </summary>
        public readonly FakeSummaryPresenter Summary = new FakeSummaryPresenter();
        public FakeWizard(FakeStep first) { _first = first; }
        /// <summary>
        /// Returns a new model, titled Share, on every call.
        /// </summary>
        public WizardPresentationModel GetWizardPresentationModel() { return new WizardPresentationModel { Text = "Share" }; }
        public IWizardStepPresenter GetWizardFirstStep() { return _first; }
        public IResultSummaryStepPresenter GetResultSummaryPresenter() { return Summary; }
        public void Dispose() { }
    }
}
