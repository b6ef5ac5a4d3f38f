using System;
using System.Runtime.Serialization;

using PrireNor.Defs;

namespace PrireNor.WFES.ExceptionManagement.DA
{
    /// <summary>
    /// Exception that gets thrown when there is a closed workItem
    /// </summary>
    public class ClosedWorkItemException : BaseApplicationException
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public ClosedWorkItemException()
        {
        }

        /// <summary>
        /// Constructor with validation parameters
        /// </summary>
        /// <param name="idError">Error number</param>
        /// <param name="message">Error message</param>
        public ClosedWorkItemException(BaseApplicationException.ENumberError idError, String message)
            : base(idError, message)
        {
        }

        /// <summary>
        /// Constructor with all parameters
        /// </summary>
        /// <param name="idError">Error number</param>
        /// <param name="message">Error message</param>
        /// <param name="inner">Inner exception, this exception was captured at this point and is passed</param>
        public ClosedWorkItemException(BaseApplicationException.ENumberError idError, String message, Exception inner)
            : base(idError, message, inner)
        {
        }

        /// <summary>
        /// Constructor with serialization and streaming contex. When sending exceptions over services
        /// and other stream objects..
        /// </summary>
        protected ClosedWorkItemException(SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }

    /// <summary>
    /// Represents exceptions made on data assembly level
    /// </summary>
    [Serializable]
    public class DataAccessException : BaseApplicationException
    {
        // Constructors
        public DataAccessException()
        {
            // Each constructor of this type sets the WFEException prefix. By contrast,
            // ClosedWorkItemException above sets no prefix and keeps whatever the base assigns.
            Prefix = EPrefix.WFES;
        }

        public DataAccessException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        public DataAccessException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        /// <summary>
        /// This runs after the base deserializes, so the stored prefix is replaced by the fixed
        /// one.
        /// </summary>
        protected DataAccessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }
}
