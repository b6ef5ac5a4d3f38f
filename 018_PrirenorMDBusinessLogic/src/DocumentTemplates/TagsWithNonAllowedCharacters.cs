/*
 * Application exception whose message is the tag text it is given.
 */
using System;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    public class TagsWithNonAllowedCharacters : ApplicationException
    {
        public TagsWithNonAllowedCharacters(string tag) : base(tag) { }
    }
}
