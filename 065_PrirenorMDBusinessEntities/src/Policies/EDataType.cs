/*
 * Lists data types, mixing SQL-style column types with relationship, user, stakeholder, activity
 * and Oracle number kinds. None is 0, the value an unset field of this type holds.
 */
using System;

namespace Prirenor.MD.BusinessEntities.Policies
{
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
        /// <summary>
        /// No member has the value 9, so casting 9 to EDataType gives an unnamed value that
        /// Enum.IsDefined rejects.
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
        MxMBidirectionalRelationship = 24,
        MxMUnidirectionalRelationship = 25,
        EntityDisabled = 26,
        UserAuth = 27,
        MxMUnidirectionalRelationshipWithoutFilter = 28,
        OracleNumber = 29,
        Stakeholder = 30,
        ActivityItems = 31,
        /// <summary>
        /// Time span expressions (DefinitionServices saves them as decimals); original number unknown.
        /// </summary>
        TimeSpan = 32
    }
}
