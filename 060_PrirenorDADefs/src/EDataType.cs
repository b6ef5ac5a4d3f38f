using System;
namespace Prirenor.DA.Defs
{
    /// <summary>
    /// Enumeration for controling the metadata.
    /// The newer form of Vision.Defs.EDataType: the same members and values, plus the Oracle
    /// array and the SQL Server table parameter types the data providers use. The names are
    /// written out as data (ToString, Enum.Parse), so each value keeps one name.
    /// </summary>
    public enum EDataType
    {
        None = 0,
        BigInt = 1,
        Int = 2,
        SmallInt = 3,
        TinyInt = 4,
        Boolean = 5,
        Decimal = 6,
        Numeric = 7,
        Money = 8,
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
        /// It is only used in Entities Mapping as a Custom Attribute.
        /// </summary>
        MxMUnidirectionalRelationship = 25,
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
        /// <summary>
        /// A value of no fixed column type (the render helpers format it as given).
        /// </summary>
        Object = 30,
        /// <summary>
        /// A table parameter (ParameterFactory): a SQL Server table-valued parameter, or on Oracle
        /// an array parameter bound to a user-defined collection.
        /// </summary>
        Table = 31,
    }   // End of EDataType enumeration
}   // End of Prirenor.DA.Defs namespace
