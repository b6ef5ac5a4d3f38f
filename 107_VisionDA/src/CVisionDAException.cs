/*
 * Defines the library's general data-access exception. Its four constructors pass the message,
 * inner exception or serialization data straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Vision.DA 
{
    public class CVisionDAException : Exception 
    {
        public CVisionDAException() : base() {}
        public CVisionDAException(System.String  sMessage) : base(sMessage) {}
        public CVisionDAException(System.String  sMessage, Exception inner) : base(sMessage, inner) {}
        protected CVisionDAException(SerializationInfo info, StreamingContext context) : base(info, context){}
    } 
}
