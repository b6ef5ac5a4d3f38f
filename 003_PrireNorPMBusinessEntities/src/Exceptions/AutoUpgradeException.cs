namespace PrireNor.PM.BusinessEntities.Exceptions
{
    using System;

    /// <summary>
    /// Enhued excepction that represent a major error upgrading the framework
    /// </summary>
    [Serializable]
    public class AutoUpgradeException : Exception
    {
        #region "Constructors"

        /// <summary>
        /// Configura la excepcion
        /// </summary>
        public AutoUpgradeException()
        {
        }

        /// <summary>
        /// Configura la excepción con el mensaje indicado
        /// </summary>
        /// <param name="message"></param>
        public AutoUpgradeException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Configura la excepcion con el mensaje indicado y su excepcion interna
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public AutoUpgradeException(string message,Exception innerException)
            : base(message,innerException)
        {
        }

        #endregion
    }
}
