namespace PrireNor.PM.BusinessEntities.Exceptions
{
    using System;

    /// <summary>
    /// Raised when a document to import holds no process
    /// </summary>
    [Serializable]
    public class EmptyDocumentException : Exception
    {
        #region "Constructors"

        /// <summary>
        /// Configura la excepcion
        /// </summary>
        public EmptyDocumentException()
        {
        }

        /// <summary>
        /// Configura la excepción con el mensaje indicado
        /// </summary>
        /// <param name="message"></param>
        public EmptyDocumentException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Configura la excepcion con el mensaje indicado y su excepcion interna
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public EmptyDocumentException(string message,Exception innerException)
            : base(message,innerException)
        {
        }

        #endregion
    }
}
