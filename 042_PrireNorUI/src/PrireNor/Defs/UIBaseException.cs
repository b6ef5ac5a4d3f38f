/*
 * Exception type for errors raised in the UI layer. Each constructor hands its arguments to the
 * base exception and then sets the prefix to the UI value, so every instance carries that prefix
 * however it is built.
 */
using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
    /// <summary>
    /// Base exception for the user interface layer
    /// </summary>
    [Serializable]
    public class UIBaseException : BaseException
    {
        public UIBaseException()
        {
            Prefix = BaseApplicationException.EPrefix.UI;
        }

        public UIBaseException(BaseApplicationException.ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = BaseApplicationException.EPrefix.UI;
        }

        public UIBaseException(BaseApplicationException.ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = BaseApplicationException.EPrefix.UI;
        }

        /// <summary>
        /// Runs on deserialization. The prefix is assigned after the base restores stored state, so
        /// it ends as UI whatever the stream held.
        /// </summary>
        protected UIBaseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = BaseApplicationException.EPrefix.UI;
        }
    }
}
