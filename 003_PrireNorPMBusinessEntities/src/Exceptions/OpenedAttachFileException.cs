using System;

namespace PrireNor.PM.BusinessEntities.Exceptions
{
    /// <summary>
    /// Attachs Exception when edit the file and try to save before closing the
    /// document.
    /// </summary>
    [Serializable]
    public class OpenedAttachFileException : Exception
    {
        /// <summary>
        /// Main constructor.
        /// </summary>
        public OpenedAttachFileException() :
            base()
        {
        }

        /// <summary>
        /// Construcor with an additional message.
        /// </summary>
        /// <param name="message">Message sent with the exception.</param>
        public OpenedAttachFileException(string message) :
            base(message)
        {
        }

        /// <summary>
        /// Construcor with an additional message and an inner exception.
        /// </summary>
        /// <param name="message">Message sent with the exception.</param>
        /// <param name="innerException">An inner exception.</param>
        public OpenedAttachFileException(string message, Exception innerException) :
            base(message, innerException)
        {
        }
    }
}
