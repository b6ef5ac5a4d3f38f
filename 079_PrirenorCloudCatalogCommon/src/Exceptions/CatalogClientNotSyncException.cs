namespace Prirenor.Cloud.Catalog.Common.Exceptions
{
    using System;

    /// <summary>
    /// Exception class that allow to catalog controll the exceptions raised at Client modules
    /// </summary>
    public class CatalogClientNotSyncException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the CatalogClientNotSyncException class.
        /// </summary>
        /// <param name="message">The exception message</param>
        public CatalogClientNotSyncException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the CatalogClientNotSyncException class.
        /// </summary>
        /// <param name="code">The exception code</param>
        /// <param name="message">The exception message</param>
        public CatalogClientNotSyncException(string code, string message)
            : base(message)
        {
            // Code stays null when only a message is given.
            this.Code = code;
        }

        /// <summary>
        /// Initializes a new instance of the CatalogClientNotSyncException class.
        /// </summary>
        /// <param name="code">The exception code</param>
        /// <param name="message">The exception message</param>
        /// <param name="inner">The inner exception</param>
        public CatalogClientNotSyncException(string code, string message, Exception inner)
            : base(message, inner)
        {
            // Same code handling as the two-argument overload, with the inner exception preserved.
            this.Code = code;
        }

        /// <summary>
        /// Gets or Sets the exception code
        /// </summary>
        public string Code { get; set; }
    }
}
