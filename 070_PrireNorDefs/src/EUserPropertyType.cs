/*
 * Separates system-defined user properties (1) from user-defined ones (2).
 */
namespace PrireNor.Defs
{
    public enum EUserPropertyType
    {
        System = 1,
        User = 2
    }
}
