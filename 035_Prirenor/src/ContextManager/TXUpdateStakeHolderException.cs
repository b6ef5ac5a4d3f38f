/*
 * Exception derived from BAException. Each of its four constructors passes the message, the cause,
 * or both straight to the base class.
 */
using PrireNor.PAL.Util;
using System;

namespace PrireNor.ContextManager
{
    public class TXUpdateStakeHolderException : BAException
    {
        public TXUpdateStakeHolderException() : base() { }

        public TXUpdateStakeHolderException(string msg) : base(msg) { }

        public TXUpdateStakeHolderException(Exception cause) : base(cause) { }

        public TXUpdateStakeHolderException(string message, Exception cause) : base(message, cause) { }
    }
}
