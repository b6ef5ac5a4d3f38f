/*
 * Built like LiteralTag: a null name throws ArgumentNullException, the Type property is
 * System.String, the text form is the tag name alone, and Equals compares that name ordinally with
 * the other tag's first text form entry.
 */
using System;
using System.Collections.Generic;


namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    /// <summary>
    /// Non existing tag in a Document Template
    /// </summary>
    public class NotMappedTag : NamedTag
    {
        public NotMappedTag(string tagName)
        {
            if (tagName == null)
                throw new ArgumentNullException("tagName");

            _properties = new Dictionary<string, string>();
            _properties.Add("Type", typeof(string).FullName);
            _tagName = tagName;
        }

        public override string[] ToTextForm()
        {
            return new string[1] { this._tagName };
        }

        public override bool Equals(ITag other)
        {
            return _tagName.Equals(other.ToTextForm()[0]);
        }
    }
}
