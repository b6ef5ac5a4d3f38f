using System;

namespace Prirenor.Cloud.Catalog.Common.Exceptions.Client
{
    /// <summary>
    /// Exception thrown when the catalog definition is missing or is unable to find the definition of a catalog as it is referenced by some code.
    /// </summary>
    public class CatalogDefinitionException : CatalogClientException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogDefinitionException" /> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public CatalogDefinitionException(String message)
            : base(message)
        {
        }
    }
}
