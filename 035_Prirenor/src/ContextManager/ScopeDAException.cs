using PrireNor.PAL.Util;
using System;

namespace PrireNor.ContextManager
{
    /// <summary>
    /// Thrown by ScopeDA when reading or writing a scope fails; it wraps the data access error.
    /// </summary>
    public class ScopeDAException : BAException
    {
        public ScopeDAException() : base() { }

        public ScopeDAException(string message) : base(message) { }

        public ScopeDAException(Exception cause) : base(cause) { }

        public ScopeDAException(string message, Exception cause) : base(message, cause) { }
    }
}
