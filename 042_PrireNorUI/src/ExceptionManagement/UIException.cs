using System;

using ENumberError = PrireNor.Defs.BaseApplicationException.ENumberError;
using EPrefix = PrireNor.Defs.BaseApplicationException.EPrefix;

using System.Runtime.Serialization;

using PrireNor.Defs;

namespace PrireNor.UI.ExceptionManagement
{
    /// <summary>
    /// The exceptions for Render
    /// </summary>
    public class UIException : BaseApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UIException"/> class.
        /// </summary>
        public UIException() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="UIException"/> class.
        /// </summary>
        /// <param name="idError">The id error.</param>
        /// <param name="message">The message.</param>
        public UIException(ENumberError idError, String message)
            : base(idError, message)
        {
            //Changes initial prefix because in base class it's defined to DEFS
            Prefix = EPrefix.UI;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UIException"/> class.
        /// </summary>
        /// <param name="idError">The id error.</param>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public UIException(ENumberError idError, String message, Exception inner)
            : base(idError, message, inner)
        {
            //Changes initial prefix because in base class it's defined to DEFS
            Prefix = EPrefix.UI;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UIException"/> class.
        /// </summary>
        /// <param name="idError">The id error.</param>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        /// <param name="Prefix">The prefix.</param>
        public UIException(ENumberError idError, String message, Exception inner, EPrefix Prefix)
            : base(idError, message, inner)
        {
            // Uses the prefix passed in, unlike the other constructors, which always force the UI
            // prefix.
            this.Prefix = Prefix;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UIException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected UIException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            //Changes initial prefix because in base class it's defined to DEFS
            Prefix = EPrefix.UI;
        }
    }
}
