/*
 * Exception that wraps an inner failure and names the XPath and the context it could not be
 * validated against.
 */
namespace Prirenor.Cloud.Catalog.Common.Exceptions.Client
{
    using System;

    public class CatalogXPathNotResolvedException : CatalogClientException
    {
        public CatalogXPathNotResolvedException(string xpath, string context, Exception inner)
            : base(
                String.Format("Cannot validate xpath {0} against context {1}", xpath, context),
                inner)
        { }
    }
}
