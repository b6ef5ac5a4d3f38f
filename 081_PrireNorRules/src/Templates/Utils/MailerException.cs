using System;

using System.Linq;
using PrireNor.Defs;

namespace PrireNor.Rules.Templates.Utils
{
    /// <summary>
    /// Exception for mail errors
    /// </summary>
    [Serializable]
    internal class MailerException : BaseApplicationException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MailerException()
        {
            Prefix = EPrefix.Rules;
        }

        /// <summary>
        /// Creates a new exception by specifying an Id Error 
        /// and a message description
        /// </summary>
        /// <param name="idError">Exception number</param>
        /// <param name="message">description</param>
        public MailerException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.Rules;
        }

        /// <summary>
        /// Creates a new exception by specifying an Id Error, a message description
        /// and the original system exception
        /// </summary>
        /// <param name="idError">Exception number</param>
        /// <param name="message"> description</param>
        /// <param name="inner">Original system exception</param>
        public MailerException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.Rules;
        }

        /// <summary>
        /// Open a new exception from serialised information
        /// </summary>
        /// <param name="info">Serialized data required for deserialization</param>
        /// <param name="context">Streaming context</param>
        protected MailerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.Rules;
        }
    }
}
