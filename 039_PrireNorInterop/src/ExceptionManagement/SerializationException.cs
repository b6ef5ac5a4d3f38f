namespace PrireNor.Interop.ExceptionManagement
{
    using System;
    using System.Runtime.Serialization;

    using PrireNor.Defs;

    /// <summary>
    /// Define the class SerializationException
    /// </summary>
    [Serializable]
    public class SerializationException : BaseApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SerializationException"/> class
        /// </summary>
        public SerializationException()
        {
            // This type shares its simple name with
            // System.Runtime.Serialization.SerializationException, which the using brings into
            // scope. Inside this namespace the name binds to this class.
            this.Prefix = EPrefix.Interop;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializationException"/> class
        /// </summary>
        /// <param name="idError">The idError<see cref="ENumberError"/></param>
        /// <param name="message">The message<see cref="string"/></param>
        public SerializationException(ENumberError idError, string message)
            : base(idError, message)
        {
            // The prefix is set after the base constructor, so it overrides any prefix the base
            // assigns.
            this.Prefix = EPrefix.Interop;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializationException"/> class
        /// </summary>
        /// <param name="idError">The idError<see cref="ENumberError"/></param>
        /// <param name="message">The message<see cref="string"/></param>
        /// <param name="inner">The inner<see cref="Exception"/></param>
        public SerializationException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            // The inner exception is kept by the base class; only the prefix is set here.
            this.Prefix = EPrefix.Interop;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializationException"/> class
        /// </summary>
        /// <param name="info">The info<see cref="SerializationInfo"/></param>
        /// <param name="context">The context<see cref="StreamingContext"/></param>
        protected SerializationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The prefix is also set after deserialisation, so a deserialised instance has IOP
            // whatever value was stored.
            this.Prefix = EPrefix.Interop;
        }
    }
}
