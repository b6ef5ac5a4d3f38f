/*
 * Exception type with only a parameterless constructor, carrying no message of its own.
 */
using System;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    [Serializable()]
    public class EndTagWithoutStartTagException : ApplicationException
    {
        public EndTagWithoutStartTagException() : base() { }
    }
}
