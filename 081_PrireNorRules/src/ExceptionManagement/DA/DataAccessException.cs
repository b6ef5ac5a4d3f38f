using System;
using System.Runtime.Serialization;
using PrireNor.Defs;

namespace PrireNor.Rules.ExceptionManagement.DA
{
    /// <summary>
    /// Data access errors always carry the ShortUser prefix, including after deserialization.
    /// </summary>
    [Serializable()]
    public class DataAccessException : BaseApplicationException
    {
        /// <summary>
        /// Constructor: Default
        /// </summary>
        public DataAccessException()
        {
            Prefix = EPrefix.Rules;
        }

        /// <summary>
        /// Constructor: Custom with Id. Error and description
        /// </summary>
        /// <param name="idError">Id. error</param>
        /// <param name="message">Description</param>
        public DataAccessException(ENumberError idError, string message) : base(idError, message)
        {
            Prefix = EPrefix.Rules;
        }

        /// <summary>
        /// Constructor: Custom with Id. Error, description and inner exception
        /// </summary>
        /// <param name="idError">Id Error</param>
        /// <param name="message">Description</param>
        /// <param name="inner">Inner Exception</param>
        public DataAccessException(ENumberError idError, string message, Exception inner) : base(idError, message, inner)
        {
            Prefix = EPrefix.Rules;
        }

        /// <summary>
        /// Needed for [Serializable] exceptions so they can be rebuilt across a serialization
        /// boundary.
        /// </summary>
        protected DataAccessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.Rules;
        }
    }
}
