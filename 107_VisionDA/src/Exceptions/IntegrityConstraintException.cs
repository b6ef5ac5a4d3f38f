/*
 * Declares a serializable provider exception with no fields of its own. Its constructors forward
 * to ProviderException, and the type alone identifies the error.
 */
using System;
using System.Runtime.Serialization;
using Vision.DA;

namespace Vision.DA.Exceptions 
{
    [Serializable()]
    public class IntegrityConstraintException : ProviderException 
    {
        public IntegrityConstraintException() : base() {}
        public IntegrityConstraintException(System.String  sMessage) : base(sMessage) {}
        public IntegrityConstraintException(System.String  sMessage, Exception inner) : base(sMessage, inner) {}
        /// <summary>
        /// Protected, so only derived types or deserialization can call it.
        /// </summary>
        protected IntegrityConstraintException(SerializationInfo info, StreamingContext context) : base(info, context){}
    } 
}
