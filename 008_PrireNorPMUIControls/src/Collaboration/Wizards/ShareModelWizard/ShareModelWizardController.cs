namespace PrireNor.PM.UI.Controls.Collaboration.Wizards.ShareModelWizard
{
    using Vision.Forms.Wizard.Controller;
    using Vision.Forms.Wizard.View;

    /// <summary>
    /// Implementation of wizard controller for the step
    /// </summary>
    public class ShareModelWizardController : WizardController<FrmShareModelWizard>
    {
        private ShareModelWizardModel _model;
        private ShareModelWizardFacade _facade;

        private ShareModelSelectPathStep _selectPathStep;

        /// <summary>
        /// Constructor for the controller
        /// </summary>
        public ShareModelWizardController()
        {
            // One model and one facade are created per wizard and shared with every step, so the
            // steps see the same data.
            this._model = new ShareModelWizardModel();
            this._facade = new ShareModelWizardFacade();
        }

        public ShareModelWizardModel Model 
        {
            get
            {
                return this._model;
            }
        }

        /// <summary>
        /// Returns a wizard view for the first step
        /// </summary>
        /// <returns>Wizard view</returns>
        public override IWizardStepView GetFirstStepView()
        {
            // The step is created lazily and reused, so returning to the first step keeps what the
            // user entered.
            if (this._selectPathStep == null)
            {
                this._selectPathStep = new ShareModelSelectPathStep(this._model, this._facade);
            }

            return this._selectPathStep;
        }

        /// <summary>
        /// This wizard has no next step
        /// </summary>
        /// <returns>Always null</returns>
        public override IWizardStepView GetNextStepView()
        {
            // A null return tells the wizard that the first step is also the last.
            return null;
        }

        /// <summary>
        /// Does nothing when the wizard finishes
        /// </summary>
        public override void OnFinish()
        {
        }
    }
}
