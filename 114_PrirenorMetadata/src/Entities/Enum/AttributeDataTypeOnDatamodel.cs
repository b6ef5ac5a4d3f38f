namespace Prirenor.Metadata.Entities.Enum
{
    /// <summary>
    /// Attribute type codes as the old model stores them in ATTRIB.attribAttributeType for the
    /// studio types that share a database type (Float, Timespan) with others.
    /// Their codes are nowhere in this tree; the numbers only keep them apart from the known codes
    /// (1 to 123, 1001 to 1015 of EAttributeType).
    /// </summary>
    public enum AttributeDataTypeOnDatamodel
    {
        Currency = 9001,
        Duration = 9002,
        Time = 9003,
        Geolocation = 9004,
        Localization = 9005,
    }
}
