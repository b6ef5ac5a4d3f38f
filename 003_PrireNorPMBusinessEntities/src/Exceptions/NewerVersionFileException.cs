namespace PrireNor.PM.BusinessEntities.Exceptions
{
    using System;

    /// <summary>
    /// Raised when a file comes from a newer version. It adds no members to Exception, so callers
    /// can tell this failure apart only by catching NewerVersionFileException by type.
    /// </summary>
    [Serializable]
    public class NewerVersionFileException : Exception
    {
        #region "Constructors"

        /// <summary>
        /// Configura la excepcion
        /// </summary>
        public NewerVersionFileException()
        {
        }

        /// <summary>
        /// Configura la excepción con el mensaje indicado
        /// </summary>
        /// <param name="message"></param>
        public NewerVersionFileException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Configura la excepcion con el mensaje indicado y su excepcion interna
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public NewerVersionFileException(string message,Exception innerException)
            : base(message,innerException)
        {
        }

        #endregion
    }
}
