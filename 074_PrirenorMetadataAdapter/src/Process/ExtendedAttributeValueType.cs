/*
 * Kinds of value an extended attribute can hold, with fixed codes from None 0 to Table 12.
 */
namespace Prirenor.Metadata.Adapter.Process
{
    internal enum ExtendedAttributeValueType
    {
        None = 0,
        LongText = 1,
        Text = 2,
        Number = 3,
        Date = 4,
        Image = 5,
        Combo = 6,
        Radio = 7,
        Check = 8,
        FileEmbedded = 9,
        FileLinked = 10,
        Link = 11,
        Table = 12
    }
}
