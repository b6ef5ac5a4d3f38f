namespace Prirenor.AutoTesting.UI.Tool.Presenter
{
    /// <summary>
    /// Defines the messages presenter
    /// </summary>
    internal interface IMessagesPresenter
    {
        /// <summary>
        /// Adds a message
        /// </summary>
        /// <param name="message">Message to add</param>
        void AddMessage(string message);

        /// <summary>
        /// Clears the messages
        /// </summary>
        void ClearMessages();
    }
}
