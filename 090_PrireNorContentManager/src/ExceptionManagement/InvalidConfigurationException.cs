using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using PrireNor.Defs;

namespace PrireNor.ContentManager.ExceptionManagement
{
    /// <summary>
    /// This exception indicates that the configuration provided to connect with External Content Manager repository is not valid
    /// </summary>
    [Serializable()]
    public class InvalidConfigurationException : ContentManagerException
    {
        /// <summary>
        /// Constructor for invalid configuration exception
        /// </summary>

        public InvalidConfigurationException() : base()
        {
        }
        /// <summary>
        /// Constructor for invalid configuration exception
        /// </summary>
        /// <param name="idError">Error Id</param>
        /// <param name="Message">Error message</param>
        public InvalidConfigurationException(BaseApplicationException.ENumberError idError,
                                         string Message)
            : base(idError, Message)
        {
        }
        /// <summary>
        /// Constructor for invalid configuration exception
        /// </summary>
        /// <param name="idError">Error Id</param>
        /// <param name="Message">Error message</param>
        /// <param name="Inner">Exception iner</param>
        public InvalidConfigurationException(BaseApplicationException.ENumberError idError,
                                         string Message, Exception Inner)
            : base(idError, Message, Inner)
        {
        }

        /// <summary>
        /// Constructor for invalid configuration exception
        /// </summary>
        /// <param name="Info">Serialization object</param>
        /// <param name="Context">Serialization context</param>
        protected InvalidConfigurationException(SerializationInfo Info, StreamingContext Context)
            : base(Info, Context)
        {
        }
    }
}
