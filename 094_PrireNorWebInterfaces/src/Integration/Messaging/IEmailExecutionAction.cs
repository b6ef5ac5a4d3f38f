
namespace PrireNor.Web.Interfaces.Integration.Messaging
{
    public enum EmailExecutionActions
    {
        /// <summary>
        /// Sole member, at 0, so a default-initialized EmailExecutionActions equals DoNextOnWfCase.
        /// </summary>
        DoNextOnWfCase
    }

    /// <summary>
    /// Contains the method that execution the email action.
    /// </summary>
    public interface IEmailExecutionAction
    {
        /// <summary>
        /// Processes the email received.
        /// </summary>
        /// <param name="emailInfo">The email information.</param>
        void Process(EmailInfo emailInfo);
    }
}
