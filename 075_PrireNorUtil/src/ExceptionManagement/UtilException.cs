/*
 * Application exception tagged with the Util error prefix. Each constructor sets Prefix after the
 * base constructor runs, including the deserialization one, so new and deserialized instances both
 * report EPrefix.Util.
 */
using System;
using System.Runtime.Serialization;

namespace PrireNor.Util.ExceptionManagement
{
    [Serializable]
    public class UtilException : Defs.BaseApplicationException
    {
        public UtilException()
        {
            Prefix = EPrefix.Util;
        }

        public UtilException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.Util;
        }

        public UtilException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.Util;
        }

        protected UtilException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.Util;
        }
    }
}
