/*
 * An XPath tag definition with DataType String; Resolve returns the raw text as a StringValue.
 */
using System;
using Prirenor.Catalog.Tags.Interfaces;

namespace Prirenor.Catalog.Tags.Entities
{
    public class TagXPath : TagDefinition
    {
        public TagXPath(Guid id, String name, String source) : base(id, name, source, TagType.XPath)
        {
            DataType = typeof(String);
        }

        public override IValue Resolve(string value)
        {
            return (new StringValue(value));
        }

    }
}
