/*
 * Exception for the extended log. XPathLog.save wraps database failures in it. Its helpers favour
 * the inner exception: printStackTrace prints the inner stack trace and getMessage returns the
 * inner message when one exists.
 */
using System;

namespace PrireNor.Log.Extended
{
    /// <summary>
    /// PrireNor exception.
    /// </summary>
    public class LogExtendedException : Exception
    {
        public LogExtendedException()
        {
        }

        /// <summary>
        /// The message is passed to the base, so Message returns this argument.
        /// </summary>
        public LogExtendedException(String message)
            : base(message)
        {
        }

        /// <summary> Constructor.</summary>
        public LogExtendedException(Exception exception)
            : base(exception.Message, exception)
        {
        }

        /// <summary>
        /// If this exception was never thrown, StackTrace is null and an empty line is written.
        /// </summary>
        public void  printStackTrace()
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
