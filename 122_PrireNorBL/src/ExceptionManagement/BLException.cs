/*
 * Defines the business-logic layer's exception. Every instance carries the BL prefix, whether it
 * is built from an error number and message or deserialized.
 */
using System;
using System.Runtime.Serialization;
using PrireNor.Defs;

namespace PrireNor.BL.ExceptionManagement
{
    /// <summary>
    /// The exceptions of the business-logic layer (prefix BL).
    /// </summary>
    [Serializable()]
    public class BLException : BaseApplicationException
    {
        public BLException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.BL;
        }

        /// <summary>
        /// On deserialization the prefix is set again, so a rebuilt exception carries BL just as a
        /// new one does.
        /// </summary>
        protected BLException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.BL;
        }
    }
}
