/*
 * An exception whose parameterless constructor uses the Messages.NotFound resource text; the other
 * takes a custom message.
 */
using System;
using Prirenor.Catalog.Resources;

namespace Prirenor.Catalog.Exceptions.HttpExceptions
{
    public class NotFoundException : Exception
    {
        public NotFoundException():base(Messages.NotFound)
        {            
        }

        public NotFoundException(string message) : base(message)
        {
        }
    }
}
