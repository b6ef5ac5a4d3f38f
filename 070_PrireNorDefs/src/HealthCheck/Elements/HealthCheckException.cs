/*
 * Exception that carries a HealthCheckExceptionType category alongside the usual message and inner
 * exception. Each of the three constructors mirrors one of Exception's and stores the category.
 */
using System;

namespace PrireNor.Defs.HealthCheck.Elements
{
    public class HealthCheckException : Exception
    {
        public HealthCheckExceptionType ExceptionType { get; set; }

        public HealthCheckException(HealthCheckExceptionType type)
        {
            ExceptionType = type;
        }

        public HealthCheckException(HealthCheckExceptionType type, string message) : base(message)
        {
            ExceptionType = type;
        }

        public HealthCheckException(HealthCheckExceptionType type, string message, Exception inner) : base(message, inner)
        {
            ExceptionType = type;
        }
    }
}
