using System;
using PrireNor.Defs;

namespace PrireNor.EntityManager.EntityManager.Entities
{
    /// <summary>
    /// Exception that we throw when the file uploaded contains a security threat (malware)
    /// </summary>
    public class FileUploadRecordSecurityThreatException : BaseApplicationException
    {
        /// <summary>
        /// The current exception
        /// </summary>
        /// <param name="idError">Error number</param>
        /// <param name="message">Message</param>
        public FileUploadRecordSecurityThreatException(ENumberError idError, string message)
            : base(idError, message)
        {
        }
    }
}
