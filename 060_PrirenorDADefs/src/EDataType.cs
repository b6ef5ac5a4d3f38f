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
        // Names 035 (the entity manager) uses that this enum lacked.
        // TIMESTAMP/RUL_*/DOCUMENT_IN_ECM take the numbers of the same EAttributeType members (basic types share them);
        // the custom-source types (DateTimeWithOutTime .. IFrame) the same numbers as in 029's PrirenorDataType.
        TIMESTAMP = 60,
        RUL_CALCULATED = 61,
        RUL_DEFAULT = 62,
        RUL_VALIDATON = 63,
        RUL_REQUIRED = 64,
        RUL_VISIBLE = 65,
        RUL_EDITABLE = 66,
        RUL_OPTIONS = 67,
        RUL_NOTIFICATION = 68,
        RUL_DEFAULTLIST = 69,
        RUL_MASKEDITEXT = 70,
        RUL_ADDFORM = 71,
        RUL_EDITFORM = 72,
        RUL_DISPLAYFORM = 73,
        RUL_FORMATS = 74,
        RUL_COMPLEXOPTIONS = 75,
        DOCUMENT_IN_ECM = 76,
        DateTimeWithOutTime = 200,
        Phone = 201,
        OtherSystemColumn = 202,
        LongText = 203,
        File = 204,
        Email = 205,
        TextHTML = 206,
        CreditCard = 207,
        Geolocation = 208,
        Time = 209,
        Duration = 210,
        Fax = 211,
        Json = 212,
        Xml = 213,
        Document = 214,
        StaticText = 215,
        IFrame = 216,
        LONG_TEXT = 300,
        NLONG_TEXT = 301,
        LATTEXT = 302,
        TIME = 303,
        XML = 304,
        XML_TEXT = 305,
        Varchar2 = 306,
        Raw = 307,
        Clob = 308,
        NBool = 309,
        Float40 = 310,
        NDateTime = 311,
        Bytes = 312,
        LongRaw = 313,
        RelOneToMany = 314,
        NChar2 = 315,
        NVarChar2 = 316,
        NClob = 317,
        vrchTime = 318,
        TimeDouble = 319,
        Timestamp = 320,
        RadioButtonIndex = 321,
        // Attribute types 017 (the workflow engine) switches on beside Money/Int64 and the plain
        // string types, so they cannot join those.
        Currency = 322,
        MasterKey = 323,
        PredefinedList = 324,
        MultiLineString = 325,
        List = 326,
        SingleLineString = 327,
        ClearedSingleLineString = 328,
        MultilineMemo = 329,
        RichText = 330,
        // Data types the jQuery renderer (031) switches on beside Int/Real/Text in the same cases
        // (other conversions), and its posted activity items.
        Int32 = 331,
        Double = 332,
        FilledText = 333,
        KeyBoolean = 334,
        BusinessKeyCollection = 335,
        ActivityItems = 336,
        // Data types the work portal's query forms (042 QueryFormsUtil) map columns to.
        PICKLISTMULTI = 337,
        COLLECTION = 338,
    }   // End of EDataType enumeration
}   // End of Prirenor.DA.Defs namespace
