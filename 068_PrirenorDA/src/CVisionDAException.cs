using System;
using System.Runtime.Serialization;

namespace Prirenor.DA
{
    /// <summary>
    /// Exception thrown by the data access functions associated with our database management system (DBMS) provider.
    /// </summary>
    public class CVisionDAException : Exception
    {
        /// <summary>
        /// CVisionDAException constructor
        /// </summary>
        public CVisionDAException() : base() { }

        /// <summary>
        /// CVisionDAException constructor
        /// </summary>
        /// <param name="sMessage">Error message</param>
        public CVisionDAException(string sMessage) : base(sMessage) { }

        /// <summary>
        /// CVisionDAException constructor
        /// </summary>
        /// <param name="sMessage">Error message</param>
        /// <param name="inner">Inner exception</param>
        public CVisionDAException(string sMessage, Exception inner) : base(sMessage, inner) { }

        /// <summary>
        /// CVisionDAException constructor
        /// </summary>
        /// <param name="info">Container class to serialize the exception information</param>
        /// <param name="context">Streaming context object</param>
        protected CVisionDAException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
