/*
 * Exception for failed XML parsing; only the single-argument constructor keeps its message.
 */
using System;
using System.Security.Permissions;

namespace PrireNor.SOA
{
    public class SecureXmlException : Exception
    {
        public SecureXmlException(String message) : base(message) {}

        public SecureXmlException(String message, string field1, string field2) { }
    
    }
}
