/*
 * Three severity levels whose values rise from Low to High.
 */
namespace PrireNor.Defs
{
    public enum ESeverity
    {
        Low = 1,
        Normal = 2,
        High = 3,
    }
}
