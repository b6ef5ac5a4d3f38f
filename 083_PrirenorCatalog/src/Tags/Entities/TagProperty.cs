/*
 * A property tag whose Resolve returns the raw text as a StringValue. The constructor that takes
 * an IndexDataType sets DataType through the base class; the other leaves it null.
 */
using System;
using Prirenor.Catalog.Tags.Interfaces;

namespace Prirenor.Catalog.Tags.Entities
{
    public class TagProperty : TagDefinition
    {
        public TagProperty(Guid id, String name, String source) : base(id, name, source, TagType.Property)
        {
        }

        public TagProperty(Guid id, String name, String source, IndexDataType dataType) : base(id, name, source, TagType.Property, dataType)
        {
        }

        public override IValue Resolve(string value)
        {
            return (new StringValue(value));
        }

    }
}
