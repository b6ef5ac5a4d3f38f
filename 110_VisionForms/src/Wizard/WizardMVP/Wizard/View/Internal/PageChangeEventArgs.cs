/*
 * Carries the step presenters before and after a page switch. SetCurrentPage fills them through
 * the setters, and OldStep is null on the first switch.
 */
using System;
using Vision.Forms.Wizard.WizardMVP.Step;
using Vision.Forms.Wizard.WizardMVP.Step.Presenter;
using Vision.Forms.Wizard.WizardMVP.Wizard.PresentationModel;

namespace Vision.Forms.Wizard.WizardMVP.Wizard.View.Internal
{
    public class PageChangeEventArgs : EventArgs
    {
        private IWizardStepPresenter _oldStep;
        private IWizardStepPresenter _currentStep;
       
        public PageChangeEventArgs()
            : base()
        {

        }
       
        /// <summary>
        /// Sets both steps in one call; neither argument is checked for null.
        /// </summary>
        public PageChangeEventArgs(IWizardStepPresenter oldStep, IWizardStepPresenter currentStep)
        {
            _oldStep = oldStep;
            _currentStep = currentStep;
        }

        public IWizardStepPresenter OldStep
        {
            get { return _oldStep; }
            set { _oldStep = value; }
        }

        public IWizardStepPresenter CurrentStep
        {
            get { return _currentStep; }
            set { _currentStep = value; }
        }
    }
}
