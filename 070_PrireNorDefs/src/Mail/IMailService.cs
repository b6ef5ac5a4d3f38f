namespace PrireNor.Defs.Mail
{
    /// <summary>
    /// Interface of Mail Service
    /// </summary>
    public interface IMailService
    {
        /// <summary>
        /// Send a email basic.
        /// </summary>
        /// <param name="message">Object message content email</param>
        void SendEmailBasic(EmailMessageVO message);

        /// <summary>
        /// Send a email basic.
        /// </summary>
        /// <param name="sRecipients">Client's email address</param>
        /// <param name="sSubject">Subject</param>
        /// <param name="sBody">Body</param>
        void SendEmailBasic(string sRecipients, string sSubject, string sBody);

        /// <summary>
        /// Sends the mail with attachmentsand footer.
        /// </summary>
        /// <param name="sRecipients">S recipients.</param>
        /// <param name="sSubject">S subject.</param>
        /// <param name="sBody">S body.</param>
        /// <param name="sAttachments">S attchaments.</param>
        /// <param name="footer">show register to Prirenor footer.</param>
        void SendEmailWithAttachmentsAndFooter(string sRecipients, string sSubject, string sBody, string[] sAttachments, bool footer);
        
        /// <summary>
        /// Sends the mail with attachments.
        /// </summary>
        /// <param name="sRecipients">S recipients.</param>
        /// <param name="sSubject">S subject.</param>
        /// <param name="sBody">S body.</param>
        /// <param name="sAttachments">S attchaments.</param>
        void SendEmailWithAttachments(string sRecipients, string sSubject, string sBody, string[] sAttachments);

        /// <summary>
        /// Sends the mail to multiple recipients.
        /// </summary>
        /// <param name="recipients">The recipients.</param>
        /// <param name="sSubject">S subject.</param>
        /// <param name="sBody">S body.</param>
        void SendMessageMultipleRecipients(object[] recipients, string sSubject, string sBody);
        /// <summary>
        /// Sends through a given mail server and sender address instead of the default
        /// configuration.
        /// </summary>
        void SendMessageWithConfiguration(string sServerName, object[] recipients, string sSender, string sSubject, string sBody);
        /// <summary>
        /// Recipients, copy and blind copy lists are untyped object arrays.
        /// </summary>
        void SendMessageMultipleRecipientsAndCopy(object[] recipients, object[] cc, object[] bcc, string sSubject, string sBody);
    }
}
