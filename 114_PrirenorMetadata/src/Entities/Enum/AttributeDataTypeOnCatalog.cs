namespace Prirenor.Metadata.Entities.Enum
{
    /// <summary>
    /// Attribute type codes as the old model stores them in ATTRIB.attribType; read together with
    /// AttributeDataTypeOnDatamodel to tell the studio types apart.
    /// Float is the stored code 10 (= AttribType.Float, EAttributeType.Float). The code of Timespan is
    /// nowhere in this tree; its number only keeps it apart from the known codes.
    /// </summary>
    public enum AttributeDataTypeOnCatalog
    {
        Float = 10,
        Timespan = 9001,
    }
}
