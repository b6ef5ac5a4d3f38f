/*
 * Gives email validation failures their own exception type, so they can be caught apart from other
 * BaseApplicationException errors. Every constructor passes straight through to the base.
 */
using PrireNor.Defs;
using System;
using System.Runtime.Serialization;

namespace PrireNor.Web.Interfaces.Integration.Exception
{
    public class EmailValidationException : BaseApplicationException
    {
        public EmailValidationException()
        {
        }

        public EmailValidationException(ENumberError idError, string message)
            : base(idError, message)
        {
        }

        public EmailValidationException(ENumberError idError, string message, System.Exception inner)
            : base(idError, message, inner)
        {
        }

        /// <summary>
        /// Runtime serialization uses this constructor to rebuild the exception from
        /// SerializationInfo.
        /// </summary>
        protected EmailValidationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
