/*
 * Declares a persistence exception for failed database operations, passing a message and an
 * optional inner exception to the base class.
 */
using System;


namespace Prirenor.Persistence.Exceptions
{
    public class DatabaseOperationException : PersistenceManagerException
    {
        public DatabaseOperationException(String message) : base(message)
        {

        }

        public DatabaseOperationException ( string message, Exception innerException ) : base ( message, innerException )
        {
            
        }
    }
}
