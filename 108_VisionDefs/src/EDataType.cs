using System;
namespace Vision.Defs
{
    /// <summary>
    /// Enumeration for controling the metadata
    /// </summary>
    public enum EDataType
    {
        /// <summary>
        /// The values 0 to 23 match EAttributeType member for member, and OracleNumber is 29 in
        /// both enums.
        /// </summary>
        None = 0,
        BigInt = 1,
        Int = 2,
        SmallInt = 3,
        TinyInt = 4,
        Boolean = 5,
        Decimal = 6,
        Numeric = 7,
        Money = 8,
        /// <summary>
        /// Like EAttributeType, this enum has no member with the value 9.
        /// </summary>
        Float = 10,
        Real = 11,
        DateTime = 12,
        SmallDateTime = 13,
        Char = 14,
        VarChar = 15,
        Text = 16,
        Binary = 17,
        VarBinary = 18,
        Image = 19,
        Guid = 20,
        NChar = 21,
        NVarChar = 22,
        NText = 23,
        /// <summary>
        /// Represents the Oracle Number datatype
        /// </summary>
        OracleNumber = 29,
        /// <summary>
        /// This datatype is used to define a attribute as a Collection of Entities  with bidirectional Relationship
        /// It is only used in Entities Mapping as a Custom Attribute.
        /// </summary>
        MxMBidirectionalRelationship = 24,
        /// <summary>
        /// This datatype is used to define a attribute as a Collection of Entities  with Unidirectional Relationship
        /// Mean only can access the second Entity, but not the first
        /// It is only used in Entities Mapping as a Custom Attribute.
        /// </summary>
        MxMUnidirectionalRelationship = 25,
        /// <summary>
        /// Values 24 to 28 have no EAttributeType counterpart, and EAttributeType gives 24 to 28 to
        /// no member.
        /// </summary>
        EntityDisabled = 26,
        /// <summary>
        /// This datatype is used to regenerate the code for Auth
        /// </summary>
        UserAuth = 27,
        /// <summary>
        /// This datatype is used to define a attribute as a Collection of Entities without filter
        /// It is only used in Entities Mapping as a Custom Attribute.
        /// </summary>
        MxMUnidirectionalRelationshipWithoutFilter = 28,
    }   // End of EDataType enumeration
}   // End of Vision.Defs namespace
