namespace PrireNor.Defs.Mail {
    /// <summary>
    /// Email Value Object
    /// </summary>
    public class EmailMessageVO {

        /// <summary>
        /// Gets the body.
        /// </summary>
        /// <value>The body.</value>
        public string Body { get; private set; }

        /// <summary>
        /// Gets the BCC.
        /// </summary>
        /// <value>The BCC.</value>
        public string BCC { get; private set; }

        /// <summary>
        /// Gets the CC.
        /// </summary>
        /// <value>The CC.</value>
        public string CC { get; private set; }

        /// <summary>
        /// Gets the recipients.
        /// </summary>
        /// <value>The recipients.</value>
        public string Recipients { get; private set; }

        /// <summary>
        /// Gets the subject.
        /// </summary>
        /// <value>The subject.</value>
        public string Subject { get; private set; }

        /// <summary>
        /// Gets the attachments.
        /// </summary>
        /// <value>The attachments.</value>
        public string[] Attachments { get; private set; }

        /// <summary>
        /// Private so instances come only from Builder, which keeps every property setter private
        /// to this class.
        /// </summary>
        private EmailMessageVO() {
        }

        /// <summary>
        /// Builder for EmailMessageVO
        /// </summary>
        public class Builder {
            private EmailMessageVO _emailMessageVO;

            /// <summary>
            /// Initializes a new instance of the <see cref="EmailMessageVO.Builder"/> class with required properties
            /// </summary>
            /// <param name="recipients">The recipients.</param>
            /// <param name="subject">The subject.</param>
            /// <param name="body">The body.</param>
            public Builder(string recipients, string subject, string body) {
                // Recipients, subject and body are fixed here; the With methods only add optional
                // parts.
                _emailMessageVO = new EmailMessageVO {
                    Recipients = recipients,
                    Subject = subject,
                    Body = body
                };

            }

            /// <summary>
            /// Initializes a new instance of the <see cref="EmailMessageVO.Builder"/> class with required properties
            /// </summary>
            /// <param name="recipients">The recipients.</param>
            /// <param name="subject">The subject.</param>
            /// <param name="body">The body.</param>
            /// <param name="attachments">An array of attachment names</param>
            public Builder(string recipients, string subject, string body, string[] attachments)
            {
                // The attachments array is stored as given, not copied, so later changes by the
                // caller show in the message.
                _emailMessageVO = new EmailMessageVO {
                    Recipients = recipients,
                    Subject = subject,
                    Body = body,
                    Attachments = attachments
                };

            }

            /// <summary>
            /// Sets the BCC.
            /// </summary>
            /// <param name="bcc">The BCC.</param>
            /// <returns>The email generator Builder</returns>
            public Builder WithBCC(string bcc) {
                _emailMessageVO.BCC = bcc;
                return this;
            }

            /// <summary>
            /// Sets the CC.
            /// </summary>
            /// <param name="cc">The CC.</param>
            /// <returns>The email generator Builder</returns>
            public Builder WithCC(string cc) {
                _emailMessageVO.CC = cc;
                return this;
            }

            /// <summary>
            /// Sets the Attachments.
            /// </summary>
            /// <param name="attachments">The Attachments.</param>
            /// <returns>The email generator Builder</returns>
            public Builder WithAttachments(string[] attachments) {
                // Replaces any attachments passed to the constructor rather than adding to them.
                _emailMessageVO.Attachments = attachments;
                return this;
            }

            /// <summary>
            /// Builds a new <see cref="EmailMessageVO"/> exemplar.
            /// </summary>
            /// <returns></returns>
            public EmailMessageVO Build() {
                // The builder drops its reference, so any With call or second Build after this
                // throws NullReferenceException.
                var emailVO = _emailMessageVO;
                _emailMessageVO = null;
                return emailVO;
            }

        }
    }
}
