namespace PrireNor.Interop.ExceptionManagement
{
    using System;
    using System.Runtime.Serialization;

    using PrireNor.Defs;

    /// <summary>
    /// Define the class SoapClientNotFoundException
    /// </summary>
    [Serializable]
    public class SoapClientNotFoundException : BaseApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SoapClientNotFoundException"/> class
        /// </summary>
        public SoapClientNotFoundException()
        {
            // Every constructor sets the IOP prefix, so the prefix is the same however the
            // exception is built.
            this.Prefix = EPrefix.Interop;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SoapClientNotFoundException"/> class
        /// </summary>
        /// <param name="idError">The idError<see cref="ENumberError"/></param>
        /// <param name="message">The message<see cref="string"/></param>
        public SoapClientNotFoundException(ENumberError idError, string message)
            : base(idError, message)
        {
            // The prefix is set after the base constructor, so it overrides any prefix the base
            // assigns.
            this.Prefix = EPrefix.Interop;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SoapClientNotFoundException"/> class
        /// </summary>
        /// <param name="idError">The idError<see cref="ENumberError"/></param>
        /// <param name="message">The message<see cref="string"/></param>
        /// <param name="inner">The inner<see cref="Exception"/></param>
        public SoapClientNotFoundException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            // The inner exception is kept by the base class; only the prefix is set here.
            this.Prefix = EPrefix.Interop;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SoapClientNotFoundException"/> class
        /// </summary>
        /// <param name="info">The info<see cref="SerializationInfo"/></param>
        /// <param name="context">The context<see cref="StreamingContext"/></param>
        protected SoapClientNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The prefix is also set after deserialisation, so a deserialised instance has IOP
            // whatever value was stored.
            this.Prefix = EPrefix.Interop;
        }
    }
}
