/*
 * An ApplicationException that only passes its message to the base class.
 */
using System;

namespace Prirenor.Catalog.Exceptions
{
    public class CatalogClientNotConfigured : ApplicationException
    {
        public CatalogClientNotConfigured(string message) : base(message)
        {
        }
    }
}
