namespace Prirenor.Cloud.Catalog.Common.Exceptions.Client
{


    /// <summary>
    /// Client HTTP error carrying a string code; the one-argument overload uses a fixed message.
    /// </summary>
    public class CatalogClientHttpException : CatalogClientException
    {
        /// <summary>
        /// Gets the code.
        /// </summary>
        /// <value>
        /// The code.
        /// </value>
        public string Code { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogClientHttpException"/> class.
        /// </summary>
        /// <param name="code">The code.</param>
        public CatalogClientHttpException(string code)
            : base("A client http error has ocurred")
        {
            this.Code = code;
        }

        /// <summary>
        /// The message comes first and the code second, the reverse of the argument order in other
        /// code-taking constructors.
        /// </summary>
        public CatalogClientHttpException(string message, string code)
            : base(message)
        {
            this.Code = code;
        }
    }
}
