/*
 * Declares the view contract that the internal wizard presenter drives: it reports the wizard
 * result and container size, toggles close and summary, swaps step views in a container, tracks
 * named steps by key, and shows plain or question message boxes.
 */
using System.Drawing;
using PrireNor.Commons.MVP;
using Vision.Forms.Wizard.WizardMVP.Step.View;
using Vision.Forms.Wizard.WizardMVP.Wizard.Presenter;
using Vision.Forms.Wizard.WizardMVP.Wizard.Presenter.Internal;
using Vision.Forms.Wizard.WizardMVP.Wizard.PresentationModel.Internal;

namespace Vision.Forms.Wizard.WizardMVP.Wizard.View.Internal
{


    internal interface IWizardInternalView : IView<IWizardPresentationModel, IWizardInternalPresenter>
    {
        WizardMVPResult WizardResult { get; }
        Size ContainerSize { get; set; }
        bool EnableClose { get; set; }
        bool EnableSummary { get; set;}

        /// <summary>
        /// Receives the public presenter, a separate type from the internal presenter bound through
        /// IView.
        /// </summary>
        void Initialize(IWizardPresenter presenter);

        void RemoveStepFromContainer(IWizardStepView step);
        void AddStepFromContainer(IWizardStepView step);
        void ChangeStep(IWizardStepView wizardStepView);

        /// <summary>
        /// Steps are addressed by key, which RemoveStep later uses; customName is passed separately
        /// from the key.
        /// </summary>
        void AddStep(string key, string customName);
        void RemoveStep(string key);
        void RemoveAllSteps();
        void OnPageChangedInternal(PageChangeEventArgs e);

        void OnBack();
        void Close();
        void CloseByCancel();

        void ShowMessageBox( string text, string caption);
        /// <summary>
        /// Unlike ShowMessageBox, this returns the user's answer to the question as a bool.
        /// </summary>
        bool ShowMessageBoxQuestion( string text, string caption);
    }
}
