/*
 * Value kinds an index can hold: text, number or true/false.
 */
using System;

namespace Prirenor.Catalog.Tags.Entities
{
    public enum IndexDataType
    {
        String,
        Numeric,
        Boolean
    }
}
