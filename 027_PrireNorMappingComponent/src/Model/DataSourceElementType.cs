/*
 * Lists element kinds: an object, four array variants, a plain value and two binary-value forms.
 */
using System;

namespace PrireNor.MappingComponent.Model
{
    public enum DataSourceElementType
    {
        Object,
        Array,
        ArrayAppend,
        ArrayReplace,
        ArrayReplaceWithChildren,
        Value,
        ValueBinaryData,
        ValueBinaryFileName
    }
}
