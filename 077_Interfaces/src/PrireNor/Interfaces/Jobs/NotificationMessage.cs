/*
 * Immutable subject and body pair; deriving from Record makes two messages with equal strings
 * compare and hash as equal.
 */
using LanguageExt;

namespace Prirenor.Interfaces.Jobs
{
    public class NotificationMessage : Record<NotificationMessage>
    {
        public readonly string Subject;
        public readonly string Body;
        
        public NotificationMessage(string subject, string body)
        {
            this.Subject = subject;
            this.Body = body;
        }
    }
}
