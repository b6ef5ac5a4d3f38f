using System;

namespace PrireNor.Util
{
    /// <summary>
    /// Description of PrireNorRuntimeException.
    /// </summary>
    public class PrireNorRuntimeException : global::PrireNor.Defs.RuntimeException
    {
        /// <summary>
        /// Set only by the constructors that take a cause; when it is null, getMessage and
        /// printStackTrace fall back to this exception's own Message and StackTrace.
        /// </summary>
        protected Exception cause = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrireNorRuntimeException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="cause">The cause.</param>
        public PrireNorRuntimeException(string message, Exception cause)
            : base(message, cause)
        {
            this.cause = cause;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrireNorRuntimeException"/> class.
        /// </summary>
        /// <param name="cause">The cause.</param>
        public PrireNorRuntimeException(Exception cause)
            : base(cause.Message, cause)
        {
            this.cause = cause;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrireNorRuntimeException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public PrireNorRuntimeException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Print the stack of exceptions to the standard output
        /// </summary>
        public virtual void printStackTrace()
        {
            // Only the cause's stack is printed when a cause exists; the stack of this wrapper is
            // then not shown.
            if (cause != null)
                Console.Out.WriteLine(cause.StackTrace);
            else
                Console.Out.WriteLine(StackTrace);
        }

        /// <summary>
        /// Get the main message of the exception
        /// </summary>
        /// <returns>String with the message</returns>
        public override string getMessage()
        {
            // The cause's message wins over the message passed to the constructor, so with both
            // given, the caller's message is never returned here.
            if (cause != null)
                return cause.Message;
            return Message;
        }

        /// <summary>
        /// Gets cause of exception
        /// </summary>
        public override Exception getCause()
        {
            return cause;
        }
    }
}
