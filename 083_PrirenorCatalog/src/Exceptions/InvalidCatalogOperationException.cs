/*
 * An ApplicationException that carries only a message, which it passes to its base.
 */
using System;

namespace Prirenor.Catalog.Exceptions
{
    public class InvalidCatalogOperationException : ApplicationException
    {
        public InvalidCatalogOperationException(string message) : base(message)
        {

        }
    }
}
