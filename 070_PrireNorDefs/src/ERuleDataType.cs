/*
 * Rule value data types; None = 0 is the enum's default value.
 */
namespace PrireNor.Defs
{
    public enum ERuleDataType
    {
        None = 0,
        Object = 1,
        Int = 2,
        String = 3,
        Double = 4,
        DateTime = 5,
        Boolean = 6
    }
}
