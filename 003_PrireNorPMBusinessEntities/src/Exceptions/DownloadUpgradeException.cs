using System;

namespace PrireNor.PM.BusinessEntities.Exceptions
{
    /// <summary>
    /// The attribute is not inherited, so derived exceptions must add it too. Any fields added here
    /// must also be serializable for the runtime formatters.
    /// </summary>
    [Serializable]
    public class DownloadUpgradeException : Exception
    {
        #region Constructors

        /// <summary>
        /// Custom constructor
        /// </summary>
        public DownloadUpgradeException()
            : base() { }


        /// <summary>
        /// Custom constructor
        /// </summary>
        /// <param name="message">The actual error message</param>
        public DownloadUpgradeException(string message)
            : base(message) { }

        /// <summary>
        /// Custom constructor
        /// </summary>
        /// <param name="message">The actual error message</param>
        /// <param name="innerException">The inner exception</param>
        public DownloadUpgradeException(string message, Exception innerException)
            : base(message, innerException) { }

        #endregion
    }
}
