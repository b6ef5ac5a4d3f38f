/*
 * Exception for the XPath log data layer. Its helpers prefer the inner exception: printStackTrace
 * writes the inner stack trace to standard output when there is one, otherwise its own, and
 * getMessage returns the inner message in the same way.
 */
using System;

namespace PrireNor.Log.Extended.DA
{
    /// <summary>
    /// PrireNor exception.
    /// </summary>
    public class XPathLogDAException : Exception
    {
        public XPathLogDAException()
        {
        }

        public XPathLogDAException(String message)
            : base(message)
        {
        }

        /// <summary> Constructor.</summary>
        public XPathLogDAException(Exception exception)
            : base(exception.Message, exception)
        {
        }

        /// <summary> Constructor.</summary>
        public XPathLogDAException(String message, Exception exception)
            : base(message, exception)
        {
        }

        public void printStackTrace()
        {
            if (InnerException == null)
            {
                Console.Out.WriteLine(this.StackTrace);
            }
            else
            {
                Console.Out.WriteLine(InnerException.StackTrace);
            }
        }

        /// <summary>
        /// For example, when wrapping an inner exception with the message "timeout", this returns
        /// "timeout" even if a different outer message was given.
        /// </summary>
        public String getMessage()
        {
            if (InnerException == null)
            {
                return this.Message;
            }
            else
            {
                return InnerException.Message;
            }
        }
    }
}
