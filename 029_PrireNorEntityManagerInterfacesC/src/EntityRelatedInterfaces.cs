/*
 * Describes entity columns for custom sources: each has a name and a PrirenorDataType, and
 * subclasses add an object Value. The data access interfaces use the subclass types to give each
 * column array its role: keys, values to write, columns the source fills, and returned columns.
 */
using System;

namespace PrireNor.EntityManager.Interfaces.CustomSource
{
    public interface IEntityColumn
    {
        string Name { get; set; }
        PrirenorDataType DataType { get; set; }
    }

    public enum PrirenorDataType
    {
        None,
        BigInt,
        Int,
        SmallInt,
        TinyInt,
        Boolean,
        Decimal,
        Numeric,
        Money,
        /// <summary>
        /// Float is pinned to 10, so Money keeps 8, no member takes 9, and Real through NText
        /// continue from 11 up to 23.
        /// </summary>
        Float = 10,
        Real,
        DateTime,
        SmallDateTime,
        Char,
        VarChar,
        Text,
        Binary,
        VarBinary,
        Image,
        Guid,
        NChar,
        NVarChar,
        NText,
        // Types of custom sources 035 maps from EDataType (the same numbers as EDataType's).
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
        IFrame = 216
    }

    public abstract class EntityColumnBase : IEntityColumn
    {
        #region IEntityColumn Members

        public string Name
        {
            get;
            set;
        }        

        public PrirenorDataType DataType
        {
            get;
            set;
        }

        #endregion
    }

    /// <summary>
    /// Has a name and a type but no Value, so it can only name a column.
    /// </summary>
    public class EntityAutoColumn : EntityColumnBase
    {
    }

    public class EntityColumn : EntityColumnBase
    {
        public object Value
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Adds no members to EntityColumn; the type marks columns that AddEntity and UpdateEntity
    /// return.
    /// </summary>
    public class EntityOutputColumn : EntityColumn
    {

    }

    /// <summary>
    /// Adds no members to EntityColumn; its Name and Value pairs pick out an entity instance.
    /// </summary>
    public class KeyColumn : EntityColumn
    {

    }
}
