/*
 * Single-name tag whose Type property is the full name of string, System.String. Its text form is
 * the name alone, and Equals matches it ordinally against the first text form entry of the other
 * tag.
 */
using System.Collections.Generic;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    public class LiteralTag : NamedTag
    {
        public LiteralTag(string tagName)
        {
            if (tagName == null)
                throw new System.ArgumentNullException("tagName");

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
