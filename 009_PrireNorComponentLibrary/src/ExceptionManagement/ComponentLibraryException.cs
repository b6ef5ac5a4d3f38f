using System;
using System.Runtime.Serialization;
using PrireNor.Defs;

namespace PrireNor.ComponentLibrary.ExceptionManagement
{
    #region Class Definition
    /// <summary>
    /// Exception class for Component Library
    /// </summary>
    [Serializable]
    public class ComponentLibraryException : BaseApplicationException
    {
        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public ComponentLibraryException()
        {
            // Every constructor sets the prefix itself, including the deserialization one, so each
            // path that builds this exception carries the component-library prefix.
            Prefix = EPrefix.ComponentLibrary;
        }

        /// <summary>
        /// Initialize a new instance with error ID and message
        /// </summary>
        /// <param name="idError">Stores the error id</param>
        /// <param name="message">Stores the message related with exception</param>
        public ComponentLibraryException(ENumberError idError, String message)
            : base(idError, message)
        {
            Prefix = EPrefix.ComponentLibrary;
        }

        /// <summary>
        /// Initialize a new instance with the inner exception, error ID and message
        /// </summary>
        /// <param name="idError">Stores the error id</param>
        /// <param name="message">Stores the message related with exception</param>
        /// <param name="inner">Inner exception</param>
        public ComponentLibraryException(ENumberError idError, String message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.ComponentLibrary;
        }

        /// <summary>
        /// Initialize a new instance with serialization information and streaming context
        /// </summary>
        /// <param name="info">Serialization information</param>
        /// <param name="context">Streaming contexto</param>
        protected ComponentLibraryException(SerializationInfo info,
                                            StreamingContext context)
            : base(info, context)
        {
            // The prefix is set again after base deserialization, so the instance has the
            // component-library prefix no matter what the serialized data held.
            Prefix = EPrefix.ComponentLibrary;
        }

        #endregion Constructor

        #region Private Methods
        /// <summary>
        /// Valida si una excepcion es de la mia o es una de cualquier otra librería
        /// </summary>
        /// <param name="inner">Inner exception</param>
        /// <param name="exceptionToManage">Exepcion a validar</param>
        /// <returns></returns>
        private static bool isCurrentException(Exception inner, Type exceptionToManage)
        {
            // Only the exact runtime type matches; a subclass of exceptionToManage returns false.
            // A null inner throws NullReferenceException.
            if (exceptionToManage == inner.GetType())
            {
                return true;
            }
            return false;
        }

        #endregion Private Methods
    }

    #endregion Class Definition
}
