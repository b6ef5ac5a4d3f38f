/*
 * Defines a serializable exception type for custom virtualization errors, with constructors for no
 * message, a message, a message with an inner exception, and serialization.
 */
using System;
using System.Runtime.Serialization;

namespace PrireNor.EntityManager.Interfaces.CustomSource

{
    [Serializable]
    public class CustomVirtualizationException : ApplicationException
    {
        public CustomVirtualizationException()
        { }


        public CustomVirtualizationException(string sMessage)
            : base(sMessage)
        { }


        public CustomVirtualizationException(string sMessage, Exception inner)
            : base(sMessage, inner)
        { }
        /// <summary>
        /// Rebuilds the exception from serialized data, which [Serializable] types need when they
        /// are deserialized.
        /// </summary>
        protected CustomVirtualizationException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context) { }
    }
}
