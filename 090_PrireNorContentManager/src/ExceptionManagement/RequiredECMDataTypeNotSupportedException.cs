using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using PrireNor.Defs;

namespace PrireNor.ContentManager.ExceptionManagement
{
    /// <summary>
    /// This exception indicates that the content manager does not support data type for additional property
    /// </summary>
    [Serializable()]
    public class RequiredECMDataTypeNotSupportedException : ContentManagerException
    {
        /// <summary>
        /// Constructor for file content manager data type not supported exception
        /// </summary>

        public RequiredECMDataTypeNotSupportedException() : base()
        {
        }
        /// <summary>
        /// Constructor for file content manager data type not supported exception
        /// </summary>
        /// <param name="idError">Error Id</param>
        /// <param name="Message">Error message</param>
        public RequiredECMDataTypeNotSupportedException(BaseApplicationException.ENumberError idError,
                                         string Message)
            : base(idError, Message)
        {
        }
        /// <summary>
        /// Constructor for file content manager data type not supported exception
        /// </summary>
        /// <param name="idError">Error Id</param>
        /// <param name="Message">Error message</param>
        /// <param name="Inner">Exception iner</param>
        public RequiredECMDataTypeNotSupportedException(BaseApplicationException.ENumberError idError,
                                         string Message, Exception Inner)
            : base(idError, Message, Inner)
        {
        }

        /// <summary>
        /// Constructor for file content manager data type not supported exception
        /// </summary>
        /// <param name="Info">Serialization object</param>
        /// <param name="Context">Serialization context</param>
        protected RequiredECMDataTypeNotSupportedException(SerializationInfo Info, StreamingContext Context)
            : base(Info, Context)
        {
        }
    }
}
