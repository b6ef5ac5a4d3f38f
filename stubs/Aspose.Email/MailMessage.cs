// Stand-in for Aspose.Email.MailMessage (Aspose.Email is not served by any registry): the members
// Prirenor calls, filled from a MimeKit message.
using System;
using System.Linq;
using MimeKit;

namespace Aspose.Email
{
    public class MailMessage
    {
        public string MessageId { get; set; }

        public DateTime Date { get; set; }

        public string Subject { get; set; }

        public MailAddress From { get; set; }

        public string Body { get; set; }

        internal static MailMessage FromMime(MimeMessage mime)
        {
            return new MailMessage
            {
                MessageId = mime.MessageId,
                Date = mime.Date.DateTime,
                Subject = mime.Subject,
                From = new MailAddress(mime.From.Mailboxes.FirstOrDefault()?.Address),
                Body = mime.TextBody ?? mime.HtmlBody,
            };
        }
    }

    public class MailAddress
    {
        public MailAddress(string address) { Address = address; }

        public string Address { get; }
    }
}
