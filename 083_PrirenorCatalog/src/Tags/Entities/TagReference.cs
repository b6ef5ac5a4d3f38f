/*
 * A reference tag definition with DataType Guid; Resolve returns the raw text as an unparsed
 * StringValue.
 */
using System;
using Prirenor.Catalog.Tags.Interfaces;

namespace Prirenor.Catalog.Tags.Entities
{
    public class TagReference : TagDefinition
    {
        public TagReference(Guid id, String name, String source) : base(id, name, source, TagType.Reference)
        {
            DataType = typeof(Guid);
        }

        public override IValue Resolve(string value)
        {
            return (new StringValue(value));
        }
    }
}
