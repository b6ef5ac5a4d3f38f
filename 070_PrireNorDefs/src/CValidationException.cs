/*
 * An application exception that collects validation messages. The single-message constructor
 * stores its message as the first entry and sets ShowMessagesAsAlert. The list constructor copies
 * every message and joins them with newlines to form the exception message. Both set HelpLink to
 * "ValidationException"; the parameterless constructor leaves the list empty and HelpLink unset.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Defs
{
    [Serializable]
    public class CValidationException : BaseApplicationException
    {
        List<string> validationMessages = new List<string>();
        public CValidationException()
        {
        }
        public CValidationException(BaseApplicationException.ENumberError idError, string message, bool ShowValidationMessagesAsAlert = false)
            : base(idError, message)
        {
            this.HelpLink = "ValidationException";
            validationMessages.Add(message);
            ShowMessagesAsAlert = ShowValidationMessagesAsAlert;
        }

        public CValidationException(BaseApplicationException.ENumberError idError, List<string> messages)
            : base(idError, string.Join(Environment.NewLine, messages))
        {
            this.HelpLink = "ValidationException";
            validationMessages.AddRange(messages);
        }

        public static string ValidationExceptionMessage
        {
            get { return "ValidationException: "; }
        }
        public List<string> ValidationMessages
        {
            // The setter replaces the list outright, so assigning null leaves ValidationMessages
            // null.
            set { validationMessages = value; }
            get { return validationMessages; }
        }

        public bool ShowMessagesAsAlert { get; set; }
    }
}
