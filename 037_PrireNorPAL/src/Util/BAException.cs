using System;

namespace PrireNor.PAL.Util
{
    /// <summary>
    /// Implementation of the BAException
    /// </summary>
    public class BAException : Exception
    {
        /// <summary>
        /// Message represent Exception message.
        /// </summary>
        protected string message;

        /// <summary>
        /// Cause represent inner Exception.
        /// </summary>
        protected Exception cause;
        /// <summary>
        /// Defaults to an empty string; no member shown here reads it.
        /// </summary>
        protected string SPrefix = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="BAException"/> class.
        /// </summary>
        public BAException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BAException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public BAException(string message)
            : base(message)
        {
            this.message = message;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BAException"/> class.
        /// </summary>
        /// <param name="cause">The cause.</param>
        public BAException(Exception cause)
            : base(cause.Message, cause)
        {
            this.cause = cause;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BAException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="cause">The cause.</param>
        public BAException(string message, Exception cause)
            : base(message, cause)
        {
            this.message = message;
            this.cause = cause;
        }

        #region Methods

        /// <summary>
        /// Get the main message of the exception
        /// </summary>
        /// <returns>String with the message</returns>
        public virtual string getMessage()
        {
            // As in PrireNorRuntimeException, the cause's message takes precedence over the
            // message given to the constructor.
            if (cause != null)
                return cause.Message;
            return message;
        }

        /// <summary>
        /// Print the stack of exceptions to the standard output
        /// </summary>
        public virtual void printStackTrace()
        {
            if (cause != null)
                Console.Out.WriteLine(cause.StackTrace);
            else
                Console.Out.WriteLine(this.StackTrace);
        }

        #endregion

        #region Getters / Setters

        /// <summary>
        /// Gets cause of exception
        /// </summary>
        public Exception getCause()
        {
            return cause;
        }
        #endregion

    }
}
