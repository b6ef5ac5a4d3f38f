/*
 * Exception whose message is the tag text passed to its constructor.
 */
using System;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    [Serializable()]
    public class TagNameRepeatedTagException :Exception
    {
        public TagNameRepeatedTagException(string tag) : base(tag) { }
    }
}
