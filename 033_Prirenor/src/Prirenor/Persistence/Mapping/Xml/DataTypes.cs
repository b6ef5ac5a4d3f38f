namespace Prirenor.Persistence.Mapping.Xml
{
    /// <summary>
    /// Data types of mapped values, stored as numbers (e.g. a tag definition's TagDataType).
    /// The numbers are the EDataType codes, so rows written through either enum agree.
    /// </summary>
    public enum DataTypes
    {
        Integer = 2,
        Guid = 20
    }
}
