/*
 * An index tag whose constructor maps Numeric to Double, String to String and Boolean to Boolean.
 * Resolve follows DataType. For Double it calls Double.Parse under the current culture, so "2.5"
 * gives a NumericValue of 2.5 where the decimal separator is a dot, and text that is not a number
 * throws FormatException. For String it wraps the text unchanged.
 */
using System;
using Prirenor.Catalog.Tags.Interfaces;

namespace Prirenor.Catalog.Tags.Entities
{
    public class TagIndex : TagDefinition
    {
        public TagIndex(Guid id, String name, String source, IndexDataType dataType) : base(id, name, source, TagType.Index)
        {
            if (dataType == IndexDataType.Numeric)
            {
                DataType = typeof(Double);
            }
            else if (dataType == IndexDataType.String)
            {
                DataType = typeof(String);
            }
            else if (dataType == IndexDataType.Boolean)
            {
                DataType = typeof(Boolean);
            }
        }

        public override IValue Resolve(string value)
        {
            IValue val = null;
            if (DataType.Equals(typeof(Double)))
            {
                val = new NumericValue(Double.Parse(value));
            }
            else if (DataType.Equals(typeof(String)))
            {
                val = new StringValue(value);
            }
            return val;
        }

    }
}
