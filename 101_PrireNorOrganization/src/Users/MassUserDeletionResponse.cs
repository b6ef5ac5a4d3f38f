/*
 * Carries the outcome of a mass user deletion as an optional exception, None when no failure was
 * recorded, together with a text message.
 */
using LanguageExt;

namespace PrireNor.Organization.Users
{
    public class MassUserDeletionResponse
    {
        private Option<System.Exception> exception;
        private string message;

        public Option<System.Exception> Exception
        {
            get => exception;
            set => exception = value;
        }

        public string Message
        {
            get => message;
            set => message = value;
        }
    }
}
