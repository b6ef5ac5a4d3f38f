/*
 * Exception that carries only a caller-supplied message, passed unchanged to the base Exception.
 */
using System;

namespace Prirenor.BusinessEntities.Rules.Policies.Exceptions
{
    public class DateTimeException : Exception
    {
        public DateTimeException(string message)
            : base(message)
        {
        }
    }
}
