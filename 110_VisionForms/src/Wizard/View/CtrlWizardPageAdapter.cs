namespace Vision.Forms.Wizard.View
{
    /// <summary>
    /// Wizard page holding the model and business facade shared by the steps of one wizard.
    /// </summary>
    public class CtrlWizardPageAdapter<TModel, TFacade> : CtrlWizardPage where TFacade : IBusinessFacade
    {
        protected TModel _model;
        protected TFacade _businessFacade;

        public CtrlWizardPageAdapter()
        {
        }

        public CtrlWizardPageAdapter(TModel model, TFacade businessFacade)
        {
            _model = model;
            _businessFacade = businessFacade;
        }

        public bool IsPostBack { get; set; }
    }
}
