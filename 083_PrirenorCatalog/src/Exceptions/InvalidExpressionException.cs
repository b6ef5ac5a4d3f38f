/*
 * A serializable exception with only a parameterless constructor, so it has no message.
 */
using System;

namespace Prirenor.Catalog.Exceptions
{
    [Serializable]
    public class InvalidExpressionException : Exception
    {
        public InvalidExpressionException() : base()
        {

        }
    }
}
