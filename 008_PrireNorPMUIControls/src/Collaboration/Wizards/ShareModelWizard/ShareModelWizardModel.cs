using Vision.Forms.Wizard;

namespace PrireNor.PM.UI.Controls.Collaboration.Wizards.ShareModelWizard
{
    /// <summary>
    /// Data on which our wizard will work
    /// </summary>
    public class ShareModelWizardModel : IModel
    {
        #region Properties

        /// <summary>
        /// Path of the model being shared; nothing here checks it for null or empty.
        /// </summary>
        public string Path { get; set; }

        #endregion
    }
}
