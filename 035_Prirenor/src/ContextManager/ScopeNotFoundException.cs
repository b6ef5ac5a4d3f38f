using PrireNor.PAL.Util;
using System;

namespace PrireNor.ContextManager
{
    /// <summary>
    /// Thrown when a scope cannot be found, or when a scope is asked for what its kind does not have.
    /// </summary>
    public class ScopeNotFoundException : BAException
    {
        public ScopeNotFoundException() : base() { }

        public ScopeNotFoundException(string message) : base(message) { }

        public ScopeNotFoundException(Exception cause) : base(cause) { }

        public ScopeNotFoundException(string message, Exception cause) : base(message, cause) { }
    }
}
