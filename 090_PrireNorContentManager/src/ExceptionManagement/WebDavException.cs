using System;
using PrireNor.Defs;
using System.Runtime.Serialization;

namespace PrireNor.ContentManager.ExceptionManagement
{
    /// <summary>
    /// This exception indicates that there is a general connection to webdav problem.
    /// </summary>
    [Serializable()]
    public class WebDavException : ContentManagerException
    {
        /// <summary>
        /// This holds a CWebDavConfiguration rather than a CECMConfiguration. That is why the class
        /// derives from ContentManagerException directly instead of from ECMException, which
        /// requires a CECMConfiguration.
        /// </summary>
        private CWebDavConfiguration _Configuration;

        /// <summary>
        /// Constructor for webDav exception
        /// </summary>
        /// <param name="Configuration">Configuration</param>
        public WebDavException(CWebDavConfiguration Configuration)
            : base()
        {
            // The call to base() leaves the error id and message at their defaults; the ecm prefix
            // is still set.
            this._Configuration = Configuration;
        }

        /// <summary>
        /// Constructor for webDav exception
        /// </summary>
        /// <param name="idError">Error Id</param>
        /// <param name="Message">Error message</param>
        /// <param name="Configuration">Configuration</param>
        public WebDavException(
            BaseApplicationException.ENumberError idError,
            string Message,
            CWebDavConfiguration Configuration)
            : base(idError, Message)
        {
            this._Configuration = Configuration;
        }

        /// <summary>
        /// Constructor for webDav exception
        /// </summary>
        /// <param name="idError">Error Id</param>
        /// <param name="Message">Error message</param>
        /// <param name="Inner">Exception iner</param>
        /// <param name="Configuration">Configuration</param>
        public WebDavException(
            BaseApplicationException.ENumberError idError,
            string Message, Exception Inner, CWebDavConfiguration Configuration)
            : base(idError, Message, Inner)
        {
            this._Configuration = Configuration;
        }

        /// <summary>
        /// Constructor for webDav exception
        /// </summary>
        /// <param name="Info">Serialization object</param>
        /// <param name="Context">Serialization context</param>
        /// <param name="Configuration">Content manager configuration</param>
        protected WebDavException(SerializationInfo Info, StreamingContext Context,
          CWebDavConfiguration Configuration)
            : base(Info, Context)
        {
            this._Configuration = Configuration;
        }
    }
}
