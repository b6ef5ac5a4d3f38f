namespace Vision.Forms.Wizard.View
{
    /// <summary>
    /// A page of CtrlWizard: loaded each time it is shown, and writes its answers to the model
    /// before the wizard moves on.
    /// </summary>
    public interface IWizardStepView
    {
        /// <summary>
        /// False on the first display of the page, true on any later return to it.
        /// </summary>
        bool IsPostBack { get; set; }

        void OnLoadPage();
        void SetResponseToModel();
    }

    /// <summary>
    /// A page bound to the wizard's model and business facade.
    /// </summary>
    public interface IWizardStepView<TModel, TFacade> : IWizardStepView where TFacade : IBusinessFacade
    {
    }

    /// <summary>
    /// A page with its own step controller, which the wizard points at the page when it is shown.
    /// </summary>
    public interface IWizardStepViewComplex : IWizardStepView
    {
        Controller.IWizardStepController StepControllerInternal { get; }
    }
}
