/*
 * Raised when a stored query form name is already taken. Each constructor sets Prefix to
 * EPrefix.QueryFoms after the base constructor has set the same value, so the prefix holds even
 * for deserialized instances.
 */
using System;
using System.Runtime.Serialization;
using PrireNor.Defs;

namespace PrireNor.Web.Services.Rest.QueryFormHandler.Exceptions
{
    [Serializable]
    public class DuplicatedNameException : FrontEndHandledException
    {
        public DuplicatedNameException()
        {
            Prefix = EPrefix.QueryFoms;
        }

        public DuplicatedNameException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.QueryFoms;
        }

        public DuplicatedNameException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.QueryFoms;
        }

        protected DuplicatedNameException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.QueryFoms;
        }
    }
}
