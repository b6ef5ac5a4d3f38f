/*
 * A parent-child tag definition with DataType String; Resolve returns the raw text as a
 * StringValue.
 */
using System;
using Prirenor.Catalog.Tags.Interfaces;

namespace Prirenor.Catalog.Tags.Entities
{
    public class TagParentChild : TagDefinition
    {
        public TagParentChild(Guid id, String name, String source) : base(id, name, source, TagType.ParentChild)
        {
            DataType = typeof(String);
        }

        public override IValue Resolve(string value)
        {
            return (new StringValue(value));
        }
    }
}
