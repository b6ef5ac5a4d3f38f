using System;
using System.Xml.Serialization;

namespace PrireNor.Defs.WFES
{
    /// <summary>
    /// CErrorVO 
    /// </summary>
    [XmlRoot("error")]
    public class CErrorVO : IDisposable
    {
        /// <summary> Error code. </summary>
        protected string sErrorCode;
        /// <summary> Error message. </summary>
        protected string sErrorMessage;
        /// <summary> Flag that indicates if this object has been disposed. </summary>
        protected bool disposed = false;

        /// <summary>
        /// The error code.
        /// </summary>
        [XmlElement("errorCode")]
        public virtual string ErrorCode
        {
            get { return sErrorCode; }
            set { sErrorCode = value; }
        }

        /// <summary>
        /// The error message.
        /// </summary>
        [XmlElement("errorMessage")]
        public virtual string ErrorMessage
        {
            get { return sErrorMessage; }
            set { sErrorMessage = value; }
        }

        /// <summary>
        /// Class contructor.
        /// </summary>
        public CErrorVO()
        {
            // Defaults to empty strings so a fresh error serializes empty elements rather than
            // omitting them. The two-argument constructor stores null if given null.
            sErrorCode = string.Empty;
            sErrorMessage = string.Empty;
        }

        /// <summary>
        /// The class constructor with parameters.
        /// </summary>
        /// <param name="sErrorCode"> The error code. </param>
        /// <param name="sErrorMessage"> The error message. </param>
        public CErrorVO(string sErrorCode, string sErrorMessage)
        {
            this.sErrorCode = sErrorCode;
            this.sErrorMessage = sErrorMessage;
        }

        /// <summary>
        /// Disposes this object.
        /// </summary>
        public virtual void Dispose()
        {
            // No resources to release. Repeated calls do nothing once the flag is set.
            if (!disposed)
            {
                // turn of the flag
                this.disposed = true;
                System.GC.SuppressFinalize(this);
            }
        }

        ~CErrorVO()
        {
            Dispose();
        }
    }
}
