/*
 * Declares the root exception type for the persistence layer; its two constructors pass a message,
 * and optionally an inner exception, to Exception.
 */
using System;

namespace Prirenor.Persistence.Exceptions
{
    /// <summary>
    /// Base class for the exception system
    /// </summary>
    public class PersistenceManagerException : Exception
    {
        public PersistenceManagerException ( string message ) : base ( message )
        {
        }

        public PersistenceManagerException ( String message, Exception innerException ) : base ( message, innerException )
        {
        }
    }
}
