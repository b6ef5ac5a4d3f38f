/*
 * A non-generic converter paired with a generic variant whose members hide the base ones with new,
 * so convert returns Tvalue.
 */
using Prirenor.DA.Defs;

namespace PrireNor.EntityManager.SharedMD.converters
{
    public interface ValueConverter
    {
        EDataType EdataType { get; }
        int Size { get; }
        object convert(object o);
    }

    public interface IValueConverter<Tvalue>:ValueConverter
    {
        new EDataType EdataType { get; }
        new int Size { get; }
        Tvalue convert(object o);
    }
}
