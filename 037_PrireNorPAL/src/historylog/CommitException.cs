using System;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Class for an exception on commit
    /// </summary>
    public class CommitException : Exception
    {
        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="message">Contains all properties or fields associated with the exception</param>
        public CommitException(String message) : base(message)
        {
        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="cause">Exception with a new stack trace and description</param>
        public CommitException(Exception cause) : base(cause.Message, cause)
        {
        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="message">Contains all properties or fields associated with the exception</param>
        /// <param name="cause">Exception with a new stack trace and description</param>
        public CommitException(String message, Exception cause) : base(message, cause)
        {
        }

    }
}
