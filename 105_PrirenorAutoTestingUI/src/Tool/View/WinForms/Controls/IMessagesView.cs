namespace Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls
{
    #region Usings

    using System.Collections.ObjectModel;

    #endregion

    /// <summary>
    /// Defines a Messages view interface
    /// </summary>
    public interface IMessagesView
    {
        /// <summary>
        /// Gets or Sets messages
        /// </summary>
        ObservableCollection<string> Messages { get; set; }
    }
}
