using System;
using Prirenor.DA.Defs;

namespace PrireNor.EntityManager.SharedMD.converters
{
    /// <summary>
    /// Converts a system attribute value to a Guid parameter (baGuid).
    /// </summary>
    public class GuidConverter : IValueConverter<Guid>
    {
        public EDataType EdataType => EDataType.Guid;

        public int Size => 16;

        public Guid convert(object o) => o is Guid guid ? guid : new Guid(o.ToString());

        object ValueConverter.convert(object o) => convert(o);
    }
}
