/*
 * Application exception carrying the offending tag text as its message.
 */
using System;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    [Serializable()]
    public class TagWithSpacesException : ApplicationException
    {
        public TagWithSpacesException(string tag) : base(tag) { }
    }
}
