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
        /// The message is not passed to the base, so Message keeps the default text and not this
        /// argument.
        /// </summary>
        public LogExtendedException(String message)
        {
        }

        /// <summary> Constructor.</summary>
        public LogExtendedException(Exception exception)
            : base(exception.Message, exception)
        {
        }

        /// <summary>
        /// Prints the inner exception's trace when there is one, since this wrapper adds only its
        /// own rethrow point.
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
