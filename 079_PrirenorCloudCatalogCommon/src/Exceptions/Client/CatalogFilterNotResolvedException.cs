/*
 * Exception that wraps an inner failure and names the filter and the context it could not be
 * validated against.
 */
namespace Prirenor.Cloud.Catalog.Common.Exceptions.Client
{
    using System;

    public class CatalogFilterNotResolvedException : CatalogClientException
    {
        public CatalogFilterNotResolvedException(string filter, string context, Exception inner)
            : base(
                String.Format("Cannot validate filter {0} against context {1}", filter, context),
                inner)
        { }
    }
}
