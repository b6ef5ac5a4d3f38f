using Prirenor.Studio.Trace;

namespace Prirenor.MD.Upgrade
{
    /// <summary>
    /// Manages all messages being sent to the ui thread.
    /// </summary>
    public interface IOutputMessagesManager
    {
        /// <summary>
        /// Sets a message on the output window.
        /// </summary>
        /// <param name="message">Message to be logged.</param>
        /// <param name="logLevel">Level of the message.</param>
        void SetMessage(string message, UpgraderLogLevel logLevel = UpgraderLogLevel.Info);

        /// <summary>
        /// Sets the progress status used to report the upgrade progress.
        /// </summary>
        LightProgressStatus LightProgressStatus { set; }
    }
}
