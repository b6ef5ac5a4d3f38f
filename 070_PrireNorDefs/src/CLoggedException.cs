/*
 * An application exception whose two constructors pass the error number, the message and an
 * optional inner exception to the base class, then set Prefix to EPrefix.Log, so every instance
 * carries that prefix.
 */
using System;

namespace PrireNor.Defs
{
    public class CLoggedException : BaseApplicationException
    {
        public CLoggedException (BaseApplicationException.ENumberError idError, string message)
            : base (idError, message)
        {
            this.Prefix = BaseApplicationException.EPrefix.Log;
        }

        public CLoggedException (BaseApplicationException.ENumberError idError, string message, Exception innerException)
            : base (idError, message, innerException)
        {
            this.Prefix = BaseApplicationException.EPrefix.Log;
        }
    }
}
