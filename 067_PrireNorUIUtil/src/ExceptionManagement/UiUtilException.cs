/*
 * Exception type for this UI utility layer that passes its arguments on to
 * BaseApplicationException and tags every instance with the UIUtil prefix.
 */
using System;
using System.Runtime.Serialization;
using PrireNor.Defs;

namespace PrireNor.UI.Util.ExceptionManagement
{   
    [Serializable]
    public class UiUtilException: BaseApplicationException
    {
        /// <summary>
        /// An instance built this way gets no error id or message here, only the prefix.
        /// </summary>
        public UiUtilException()
        {
            Prefix = EPrefix.UIUtil;
        }

        /// <param name="idError"></param>
        /// <param name="message"></param>
        public UiUtilException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.UIUtil;
        }

        /// <param name="idError"></param>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public UiUtilException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.UIUtil;
        }

        /// <param name="info"></param>
        /// <param name="context"></param>
        protected UiUtilException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The prefix is set after the base deserialization constructor runs, so a deserialized
            // instance carries UIUtil whatever that constructor assigned.
            Prefix = EPrefix.UIUtil;
        }
    }
}
