namespace Prirenor.Metadata.MessageTemplate
{
    /// <summary>
    /// One mail of a message template: its subject and body for a culture, the entity its
    /// XPaths start from and the rule that decides whether it is sent.
    /// </summary>
    public class MailMessageTemplate
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public string Culture { get; set; }

        public System.Guid? ContextEntity { get; set; }

        public System.Guid? SendCondition { get; set; }

        /// <summary>The id of the mail in the older message-template tables (017 CMailer).</summary>
        public string LegacyId { get; set; }
    }
}
