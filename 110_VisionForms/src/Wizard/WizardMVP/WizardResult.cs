namespace Vision.Forms.Wizard.WizardMVP
{
    /// <summary>
    /// How a wizard run ended; None while it has not ended.
    /// </summary>
    public enum WizardResult
    {
        None,
        Finish,
        Close,
        Cancel
    }
}
