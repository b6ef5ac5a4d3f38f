namespace Prirenor.AutoTesting.UI.Tool.Presenter
{
    #region Usings

    using System;
    using Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs;

    #endregion

    /// <summary>
    /// Defines the advanced options presenter
    /// </summary>
    internal interface IAdvancedOptionsPresenter
    {
        /// <summary>
        /// Sets advanced options
        /// </summary>
        void SetAdvancedOptions();

        /// <summary>
        /// Updates the view with data from the model
        /// </summary>
        void UpdateViewWithModel();

        /// <summary>
        /// Triggers when advanced options changes
        /// </summary>
        event EventHandler<AdvancedOptionsEventArgs> AdvancedOptionsChanged;
    }
}
