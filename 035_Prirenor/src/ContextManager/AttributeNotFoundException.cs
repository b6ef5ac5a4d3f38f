/*
 * Exception derived from BAException for a missing attribute. CaseScope.commit catches and
 * discards it, which skips the rest of its cache handling.
 */
using PrireNor.PAL.Util;
using System;

namespace PrireNor.ContextManager
{
    public class AttributeNotFoundException : BAException
    {
        public AttributeNotFoundException() : base() { }

        public AttributeNotFoundException(string msg) : base(msg) { }

        public AttributeNotFoundException(Exception cause) : base(cause) { }

        public AttributeNotFoundException(string message, Exception cause) : base(message, cause) { }
    }
}
