/*
 * Declares a persistence exception for parsing failures, passing a message and an optional inner
 * exception to the base class.
 */
using System;

namespace Prirenor.Persistence.Exceptions
{
    public class ParsingOperationException : PersistenceManagerException
    {
        public ParsingOperationException(String message) : base(message)
        {

        }

        public ParsingOperationException ( String message, Exception innerException ) : base ( message, innerException )
        {
            
        }
    }
}
