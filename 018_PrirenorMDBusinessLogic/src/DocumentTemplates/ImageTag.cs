/*
 * Single-name tag whose Type property is the text System.byte[]. Its text form is just the name,
 * and Equals compares that name ordinally and case-sensitively with the other tag's first text
 * form entry.
 */
using System.Collections.Generic;


namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    public class ImageTag : NamedTag
    {
        public ImageTag(string tagName)
        {
            if (tagName == null)
                throw new System.ArgumentNullException("tagName");

            _properties = new Dictionary<string, string>();
            _properties.Add("Type", "System.byte[]");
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
