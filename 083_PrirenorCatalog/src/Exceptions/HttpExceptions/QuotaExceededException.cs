/*
 * An exception whose parameterless constructor uses the Messages.QuotaExceeded resource text; the
 * other constructor passes a custom message.
 */
using System;
using Prirenor.Catalog.Resources;

namespace Prirenor.Catalog.Exceptions.HttpExceptions
{
    public class QuotaExceededException : Exception
    {
        public QuotaExceededException():base(Messages.QuotaExceeded)
        {            
        }

        public QuotaExceededException(string message) : base(message)
        {
        }
    }
}
