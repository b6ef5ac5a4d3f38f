/*
 * A serializable exception for business-environment lookups; both constructors pass their
 * arguments straight to BaseApplicationException.
 */
using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs.BAEnvironment.Exceptions
{
    [Serializable]
    public class BusinessEnvironmentException : BaseApplicationException
    {
        public BusinessEnvironmentException(ENumberError idError, string message) : base(idError, message)
        {
        }

        /// <summary>
        /// Used when a serialized exception is rebuilt from its stored data.
        /// </summary>
        public BusinessEnvironmentException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
