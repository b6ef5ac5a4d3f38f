/*
 * Pairs a .NET Type with a type name; the two need not match.
 */
using System;

namespace PrireNor.PAL.BeanUtils.BAPropertyUtilsInternalFactory
{
    public class BAPropertyType
    {
        public Type PropertyType { get; internal set; }
        public string PropertyTypeName { get; internal set; }
    }

}
