/*
 * A serializable exception that only carries a message, which it passes to its base.
 */
using System;

namespace Prirenor.Catalog.Exceptions
{
    [Serializable]
    public class InvalidContentDefinitionException : Exception
    {
        public InvalidContentDefinitionException(string message) : base(message)
        {
        }
    }
}
