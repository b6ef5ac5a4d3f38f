namespace Prirenor.Metadata.Entities.Enum
{
    /// <summary>
    /// Catalog type of an attribute. For the database types the number is the stored attribType
    /// code (the adapter writes (int)value as AttribType, plus 100 in AttribAttributeType when
    /// encrypted), so those numbers must not change.
    /// </summary>
    public enum AttribType
    {
        /// <summary>No type; resolves to no column type.</summary>
        Undefined = 0,
        Long = 1,
        Int = 2,
        Short = 3,
        Tiny = 4,
        Boolean = 5,
        Decimal = 6,
        Numeric = 7,
        Money = 8,
        Float = 10,
        Real = 11,
        DateTime = 12,
        ShortDateTime = 13,
        Char = 14,
        Text = 16,
        Binary = 17,
        VarBinary = 18,
        Image = 19,
        Guid = 20,
        NVarChar = 22,
        LongText = 23,

        /// <summary>
        /// Stored as an Int/TinyInt code with AttribAttributeType 1001 to 1005; the enum numbers
        /// are these AttribAttributeType codes.
        /// </summary>
        Long_file = 1001,
        Short_file = 1002,
        Route = 1003,
        Local = 1004,
        ShortText = 1005,

        /// <summary>
        /// Studio types with no stored code of their own in this tree; their numbers are not
        /// known and are only kept apart from the others.
        /// </summary>
        ImageText = 2001,
        Email = 2002,
        Picture = 2003,
        Currency = 2004,
        Duration = 2005,
        Time = 2006,
        Geolocation = 2007,
        Number = 2008,
        AssociatedUser = 2009,
        EncryptedText = 2010
    }
}
