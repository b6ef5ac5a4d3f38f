using System;
using Prirenor.DA.Defs;

namespace PrireNor.EntityManager.SharedMD.converters
{
    /// <summary>
    /// Converts a system attribute value to a BigInt parameter (baCreatedTime).
    /// </summary>
    public class LongConverter : IValueConverter<long>
    {
        public EDataType EdataType => EDataType.BigInt;

        public int Size => 8;

        public long convert(object o) => Convert.ToInt64(o);

        object ValueConverter.convert(object o) => convert(o);
    }
}
