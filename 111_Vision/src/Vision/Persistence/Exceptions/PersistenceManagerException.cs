using System;

namespace Vision.Persistence.Exceptions
{
    /// <summary>
    /// Represents a custom exception thrown by this library    
    /// </summary>
    public class PersistenceManagerException : Exception
    {
        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="message">Exception message</param>
        public PersistenceManagerException(String message) : base(message) {}

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="innerException">Inner exception</param>
        public PersistenceManagerException(String message, Exception innerException) : base(message, innerException) {}
    }
    
    /// <summary>
    /// Represents a database operation exception
    /// </summary>
    public class DatabaseOperationException : PersistenceManagerException
    {
        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="message">Exception message</param>
        public DatabaseOperationException(String message) : base(message) { }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="innerException">Inner exception</param>
        public DatabaseOperationException(String message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Represents a record not found exception
    /// </summary>
    public class InstanceNotFoundException : PersistenceManagerException
    {
        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="table">Table name</param>
        /// <param name="id">Record Id</param>
        public InstanceNotFoundException(String table, Object id) : base(string.Format("Record {0} not found in table {1}", id, table)) { }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="table">Table name</param>
        /// <param name="id">Record Id</param>
        /// <param name="innerException">Inner exception</param>
        public InstanceNotFoundException(String table, Object id, Exception innerException) : base(string.Format("Record {0} not found in table {1}", id, table), innerException) { }
    }

    /// <summary>
    /// Represents a parsing operation exception
    /// </summary>
    public class ParsingOperationException : PersistenceManagerException
    {
        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="message">Exception message</param>
        public ParsingOperationException(String message) : base(message) { }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="innerException">Inner exception</param>
        public ParsingOperationException(String message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Represents a metadata analisys operation exception
    /// </summary>
    public class ReflectionOperationException : PersistenceManagerException
    {
        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="message">Exception message</param>
        public ReflectionOperationException(String message) : base(message) { }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="innerException">Inner exception</param>
        public ReflectionOperationException(String message, Exception innerException) : base(message, innerException) { }
    }
}
