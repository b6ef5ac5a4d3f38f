namespace PrireNor.PM.BusinessEntities.Exceptions
{
    using System;

    /// <summary>
    /// Enhued excepction that represent a major error loading a upgrade package
    /// </summary>
    [Serializable]
    public class CannotLoadPackageException : Exception
    {
        #region "Constructors"

        /// <summary>
        /// Configura la excepcion
        /// </summary>
        public CannotLoadPackageException()
        {
        }

        /// <summary>
        /// Configura la excepción con el mensaje indicado
        /// </summary>
        /// <param name="message"></param>
        public CannotLoadPackageException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Configura la excepcion con el mensaje indicado y su excepcion interna
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public CannotLoadPackageException(string message,Exception innerException)
            : base(message,innerException)
        {
        }

        #endregion
    }
}
