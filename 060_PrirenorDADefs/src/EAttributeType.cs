using System;
namespace Prirenor.DA.Defs
{
    /// <summary>
    /// Attribute type codes stored in ATTRIB.attribAttributeType.
    /// The newer form of Vision.Defs.EAttributeType (108): the same members and values.
    /// </summary>
    public enum EAttributeType
    {
        /// <summary>
        /// Zero marks an attribute with no type; every real type has a nonzero value.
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
        /// Values run 1 to 23 with no 9, so a value cannot be taken as a count of types or used as
        /// a dense array index.
        /// </summary>
        Float = 10,
        Real = 11,
        DateTime = 12,
        SmallDateTime = 13,
        Char = 14,
        VarChar = 15,
        Text = 16,
        Binary = 17,
        VarBinary= 18,
        Image = 19,
        Guid = 20,
        NChar = 21,
        NVarChar = 22,
        NText = 23,
        /// <summary>
        /// Letter, Upload, Picture and Album sit at 1001 and up, apart from the database types and
        /// their encrypted variants.
        /// </summary>
        Letter = 1001,
        Upload = 1002,
        Picture = 1003,
        Album = 1004,
        OracleNumber = 29,

        /// <summary>
        /// Each encrypted variant equals its plain type plus 100, so BigInt 1 gives
        /// BigInt_Encrypted 101 and NText 23 gives NText_Encrypted 123.
        /// </summary>
        BigInt_Encrypted = 101,
        Int_Encrypted = 102,
        SmallInt_Encrypted = 103,
        TinyInt_Encrypted = 104,
        Boolean_Encrypted = 105,
        Decimal_Encrypted = 106,
        Numeric_Encrypted = 107,
        Money_Encrypted = 108,
        Float_Encrypted = 110,
        Real_Encrypted = 111,
        DateTime_Encrypted = 112,
        SmallDateTime_Encrypted = 113,
        Char_Encrypted = 114,
        VarChar_Encrypted = 115,
        Text_Encrypted = 116,
        Binary_Encrypted = 117,
        VarBinary_Encrypted = 118,
        Image_Encrypted = 119,
        Guid_Encrypted = 120,
        NChar_Encrypted = 121,
        NVarChar_Encrypted = 122,
        NText_Encrypted = 123,

        /// <summary>
        /// Attribute types used by the form generation of Prirenor.MD.Services (001); their original
        /// numbers are unknown, so they take new values after Album.
        /// </summary>
        Entity = 1005,
        COMPLEX = 1006,
        SELECT_MULTI = 1007,
        ViewFields = 1008,
        LargeText = 1009,
        Html = 1010,
        MacroText = 1011,
        FileDB = 1012,
        FileServer = 1013,
        SpecialText = 1014,
        PasswordRecover = 1015,
        // Action attributes, which the entity class generation (073) leaves out; number not known from the tree
        Action = 1016,
    }   // End of EAttributeType enumeration
}   // End of Prirenor.DA.Defs namespace
