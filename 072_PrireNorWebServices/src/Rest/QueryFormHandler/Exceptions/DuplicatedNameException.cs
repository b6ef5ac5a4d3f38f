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
            Prefix = EPrefix.QueryForm;
        }

        public DuplicatedNameException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.QueryForm;
        }

        public DuplicatedNameException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.QueryForm;
        }

        protected DuplicatedNameException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.QueryForm;
        }
    }
}
