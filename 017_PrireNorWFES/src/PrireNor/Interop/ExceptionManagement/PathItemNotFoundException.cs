using System;
using System.Runtime.Serialization;

namespace PrireNor.Interop.ExceptionManagement

{
    /// <summary>
    /// If path not found.
    /// </summary>
    [Serializable]
    public class PathItemNotFoundException : PrireNor.Defs.BaseApplicationException
    {

        /// <summary>
        /// Initializes an instance of PathItemNotFoundException.
        /// </summary>
        public PathItemNotFoundException()
        {
            // Every constructor sets the path prefix, so all instances carry it whatever way they
            // are built.
            this.Prefix = EPrefix.Interop;
        }

        /// <summary>
        /// Initializes an instance of PathItemNotFoundException.
        /// </summary>
        public PathItemNotFoundException(ENumberError idError, String message)
            : base(idError, message)
        {
            this.Prefix = EPrefix.Interop;
        }

        /// <summary>
        /// Initializes an instance of PathItemNotFoundException.
        /// </summary>
        public PathItemNotFoundException(ENumberError idError, String message, Exception inner) : base(idError, message, inner)
        {
            this.Prefix = EPrefix.Interop;
        }

        /// <summary>
        /// Initializes an instance of PathItemNotFoundException.
        /// </summary>
        protected PathItemNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) 
        {
            // Set again after deserialization, so a deserialized instance also carries the path
            // prefix.
            this.Prefix = EPrefix.Interop;
        }
    }
}
