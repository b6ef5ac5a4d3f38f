/*
 * Exception for data-access errors in the log component. Each constructor chains to the matching
 * LogException constructor, which writes the exception to the event log. It then sets Prefix to
 * EPrefix.Log again.
 */
using System;
using System.Runtime.Serialization;
using PrireNor.Defs;

namespace PrireNor.Log.ExceptionManagement.DA
{
    [Serializable]
    public class DataAccessException : LogException
    {
        public DataAccessException()
        {
            Prefix = EPrefix.Log;
        }

        public DataAccessException(ENumberError idError, string message) : base(
            idError, message)
        {
            Prefix = EPrefix.Log;
        }

        public DataAccessException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.Log;
        }

        protected DataAccessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.Log;
        }
    }
}
