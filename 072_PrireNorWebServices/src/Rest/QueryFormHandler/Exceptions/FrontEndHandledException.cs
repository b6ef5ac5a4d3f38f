/*
 * Query form exception whose Prefix is fixed to EPrefix.QueryFoms. Each of its four constructors
 * passes its arguments to BaseApplicationException and then sets the prefix, and the serialization
 * constructor does too, so deserialized instances keep it.
 */
using System;
using System.Runtime.Serialization;
using PrireNor.Defs;

namespace PrireNor.Web.Services.Rest.QueryFormHandler.Exceptions
{
    [Serializable]
    public class FrontEndHandledException : BaseApplicationException
    {
        public FrontEndHandledException()
        {
            Prefix = EPrefix.QueryFoms;
        }

        public FrontEndHandledException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.QueryFoms;
        }

        public FrontEndHandledException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.QueryFoms;
        }

        protected FrontEndHandledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.QueryFoms;
        }
    }
}
