namespace Prirenor.UtilCommon.Scheduler.Interfaces
{
    /// <summary>
    /// Describe the Process of an Email 
    /// </summary>
    public interface IEmailProcessorService
    {
        /// <summary>
        /// Processes the email.
        /// </summary>
        /// <param name="data">The data.</param>
        object ProcessEmail(VOs.EmailData data);
    }
}
