/*
 * A plain Exception subclass with getCause, which returns InnerException, and getMessage, which
 * returns the inner exception's message when there is one and otherwise its own Message.
 */
using System;

namespace PrireNor.Defs
{
    public class RuntimeException : Exception
    {
        public RuntimeException(string message)
            : base(message)
        {
        }

        public RuntimeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public virtual Exception getCause()
        {
            return InnerException;
        }

        public virtual string getMessage()
        {
            if (InnerException == null)
            {
                return Message;
            }

            return InnerException.Message;
        }

    }
}
