using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using PrireNor.Defs;

namespace PrireNor.ContentManager.ExceptionManagement
{
    /// <summary>
    /// This exception indicates that the file name contains invalid characters 
    /// </summary>
    [Serializable]
    public class InvalidFileException : ContentManagerException
    {
        /// <summary>
        /// Constructor for invalid file name exception
        /// </summary>
        public InvalidFileException()
            : base()
        {
        }
        /// <summary>
        /// Constructor for invalid file name exception
        /// </summary>
        /// <param name="idError">Error Id</param>
        /// <param name="Message">Error message</param>
        public InvalidFileException(BaseApplicationException.ENumberError idError,
                                         string Message)
            : base(idError, Message)
        {
        }
        /// <summary>
        /// Constructor for invalid file name exception
        /// </summary>
        /// <param name="idError">Error Id</param>
        /// <param name="Message">Error message</param>
        /// <param name="Inner">Exception iner</param>
        public InvalidFileException(BaseApplicationException.ENumberError idError,
                                         string Message, Exception Inner)
            : base(idError, Message, Inner)
        {
        }

        /// <summary>
        /// Constructor for invalid file name exception
        /// </summary>
        /// <param name="Info">Serialization object</param>
        /// <param name="Context">Serialization context</param>
        protected InvalidFileException(SerializationInfo Info, StreamingContext Context) : base(Info, Context)
        {
        }
    }
}
