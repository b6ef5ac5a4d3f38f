/*
 * A dynamic-reference tag definition whose DataType is Guid. Resolve returns the raw text in a
 * StringValue without parsing it.
 */
using System;
using Prirenor.Catalog.Tags.Interfaces;

namespace Prirenor.Catalog.Tags.Entities
{
    public class TagDynamicReference : TagDefinition
    {
        public TagDynamicReference(Guid id, String name, String source) : base(id, name, source, TagType.DynamicReference)
        {
            DataType = typeof(Guid);
        }

        public override IValue Resolve(string value)
        {
            return (new StringValue(value));
        }
    }
}
