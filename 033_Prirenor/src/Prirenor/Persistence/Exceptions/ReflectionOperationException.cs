/*
 * Declares a persistence exception for reflection failures, passing a message and an optional
 * inner exception to the base class.
 */
using System;

namespace Prirenor.Persistence.Exceptions
{
    public class ReflectionOperationException : PersistenceManagerException
    {
        public ReflectionOperationException(String message) : base(message)
        {
        }

        public ReflectionOperationException ( String message, Exception innerException ) : base ( message, innerException )
        {
            
        }
    }
}
