/*
 * Defines the objects passed to and returned from entity queries. QueryParameter carries a field
 * path, and SimpleQueryParam adds one comparison value. The empty subclasses differ only by type,
 * so only their runtime class tells them apart, while BetweenParameter carries two bounds instead.
 * QueryResultMetadata and its entity variants describe result columns, and ResultColumnMetadata
 * and its two subclasses share one copy constructor. BusinessKeyVO, BusinessKeyWithIdVO and
 * FileDataVO are plain value carriers.
 */
using System;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.Facade
{
    /// <summary>
    /// Represents an inexact comparison parameter for a query.
    /// </summary>
    public class NotExactOrNullQueryParam : SimpleQueryParam
    {
    }

    /// <summary>
    /// Represents an inexact comparison parameter for a query.
    /// </summary>
    public class NotExactQueryParam : SimpleQueryParam
    {
    }

    /// <summary>
    /// Represents a wildcard comparison parameter for a query.
    /// </summary>
    public class WildcardQueryParam : SimpleQueryParam
    {
    }

    /// <summary>
    /// Represents an approximate comparison parameter for a query.
    /// </summary>
    public class ApproxQueryParam : SimpleQueryParam
    {
    }

    /// <summary>
    /// Represents a between comparison parameter for a query.
    /// </summary>
    public class BetweenParameter : QueryParameter
    {
        /// <summary>
        /// Both bounds are untyped and unchecked: nothing here requires them to be set, to share a
        /// type, or to be in order.
        /// </summary>
        private object _fromValue;
        private object _toValue;

        /// <summary>
        /// From value
        /// </summary>
        public object FromValue
        {
            get { return _fromValue; }
            set { _fromValue = value; }
        }

        /// <summary>
        /// To value
        /// </summary>
        public object ToValue
        {
            get { return _toValue; }
            set { _toValue = value; }
        }
    }

    /// <summary>
    /// Names one entity record by its entity id and a set of business key values, and is marked
    /// serializable so it can be serialized.
    /// </summary>
    [Serializable]
    public class BusinessKeyVO
    {
        private Int32 idEntity;

        /// <summary>
        /// required
        /// </summary>
        public Int32 IdEntity
        {
            get { return idEntity; }
            set { idEntity = value; }
        }

        /// <summary>
        /// Created eagerly, so BusinessKeys is never null unless a caller sets it to null. Key
        /// names use the default string comparer, which is ordinal and case-sensitive.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, object> _businessKeys = new System.Collections.Generic.Dictionary<string, object>();

        /// <summary>
        /// Get/Set business keys
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> BusinessKeys
        {
            get { return _businessKeys; }
            set { _businessKeys = value; }
        }
    }

    [Serializable]
    public class BusinessKeyWithIdVO : BusinessKeyVO
    {
        /// <summary>
        /// Adds a numeric record id next to the business keys.
        /// </summary>
        public long Id { get; set; }
    }

    /// <summary>
    /// Represents a comparison parameter for a query.
    /// </summary>
    public class IsNotNullQueryParam : SimpleQueryParam
    {
    }

    /// <summary>
    /// Represents a comparison parameter for a query.
    /// </summary>
    public class IsNullQueryParam : SimpleQueryParam
    {
    }

    /// <summary>
    /// Starts with the empty Columns list from QueryResultMetadata, and both added properties begin
    /// at zero and null.
    /// </summary>
    public class NewEntityQueryResultMetadata : QueryResultMetadata
    {
        public int IdEntity 
        {
            get; 
            set; 
        }
        public string PrimaryKeyColumn 
        {
            get;
            set;
        }
    }

    public class EntityQueryResultMetadata : QueryResultMetadata
    {
        public EntityQueryResultMetadata()
        {
            // The setter is private, so this one list is kept for the object's whole life and
            // callers fill it in place.
            this.BusinessKeys = new System.Collections.Generic.List<QueryBusinessKeyColumnResultMetadata>();
        }

        public int IdEntity { get; set; }
        public System.Collections.Generic.List<QueryBusinessKeyColumnResultMetadata> BusinessKeys { get; private set; }
    }

    /// <summary>
    /// Represents an exact comparison parameter for a query.
    /// </summary>
    public class ExactQueryParam : SimpleQueryParam
    {
    }

    public class FileDataVO
    {
        private string _fileName;
        private byte[] _fileContent;

        public string FileName 
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
        /// <summary>
        /// Stores and returns the array reference as it is, so changes made through either side are
        /// seen by the other.
        /// </summary>
        public byte[] FileConent 
        {
            get { return _fileContent; }
            set { _fileContent = value; }
        }
    }

    /// <summary>
    /// Represents a fulllike comparison parameter for a query.
    /// </summary>
    public class FullLikeQueryParam : ApproxQueryParam
    {
    }

    public abstract class QueryParameter
    {
        /// <summary>
        /// Path of the field that the parameter applies to. It has no default and is never checked
        /// here.
        /// </summary>
        private string _xpath;

        /// <summary>
        /// Variable (may be a business key path without idEntity)
        /// </summary>
        public string XPath
        {
            get { return _xpath; }
            set { _xpath = value; }
        }
    }

    public class QueryResultMetadata
    {
        /// <summary>
        /// Created in the constructor and set only inside this class, so Columns is never null and
        /// stays the same list for one instance.
        /// </summary>
        public System.Collections.Generic.List<QueryColumnResultMetadata> Columns { get; private set; }

        public QueryResultMetadata()
        {
            this.Columns = new System.Collections.Generic.List<QueryColumnResultMetadata>();
        }
    }

    public class QuerySortInfo
    {
        private string xpath;
        /// <summary>
        /// Sort order defaults to ascending when only Xpath is set.
        /// </summary>
        private bool isSortAscending = true;
        public bool IsSortAscending 
        {
            get { return isSortAscending; }
            set { isSortAscending = value; }
        }
        public string Xpath 
        {
            get { return xpath; }
            set { xpath = value; }
        }
    }

    /// <summary>
    /// Represents metadata assigned to the Column of ResultSet
    /// </summary>
    public class ResultColumnMetadata
    {
        public string ColumnName { get; set; }
        public string Xpath { get; set; }
        public string HeaderMapper { get; set; }
        public string FieldName { get; set; }
        public string DisplayName { get; set; }
        public EDataType DataType { get; set; }
        public bool LateBinding { get; set; }
        public int OutputOrder { get; set; }
        public string Alias { get; set; }

        public ResultColumnMetadata()
        {
        }

        /// <summary>
        /// Copies all nine properties. They are strings, an enum, a bool and an int, so the copy
        /// shares no mutable state with the source. Because it is protected, it is reached through
        /// the subclass constructors.
        /// </summary>
        protected ResultColumnMetadata(ResultColumnMetadata columnMetadata)
        {
            this.ColumnName = columnMetadata.ColumnName;
            this.Xpath = columnMetadata.Xpath;
            this.FieldName = columnMetadata.FieldName;
            this.DisplayName = columnMetadata.DisplayName;
            this.DataType = columnMetadata.DataType;
            this.LateBinding = columnMetadata.LateBinding;
            this.OutputOrder = columnMetadata.OutputOrder;
            this.HeaderMapper = columnMetadata.HeaderMapper;
            this.Alias = columnMetadata.Alias;
        }
    }

    public class QueryColumnResultMetadata : ResultColumnMetadata
    {
        /// <summary>
        /// Sets only the name and the path, and every other property keeps its default.
        /// </summary>
        public QueryColumnResultMetadata(string columnName, string xpath)
        {
            this.ColumnName = columnName;
            this.Xpath = xpath;
        }

        public QueryColumnResultMetadata(ResultColumnMetadata columnMetadata) : base(columnMetadata)
        {
        }
    }


    public class QueryBusinessKeyColumnResultMetadata : ResultColumnMetadata
    {
        /// <summary>
        /// An alias for Xpath, not a separate value: constructing with key Code and column C1
        /// leaves Xpath equal to Code.
        /// </summary>
        public string BusinessKeyName 
        {
            get { return this.Xpath; }
            set { this.Xpath = value; }
        }
        
        public QueryBusinessKeyColumnResultMetadata(string businessKeyName, string columnName)
        {
            this.BusinessKeyName = businessKeyName;
            this.ColumnName = columnName;
        }

        /// <summary>
        /// Copying a plain column makes its Xpath the BusinessKeyName.
        /// </summary>
        public QueryBusinessKeyColumnResultMetadata(ResultColumnMetadata columnMetadata) : base(columnMetadata)
        {
        }
    }

    public abstract class SimpleQueryParam : QueryParameter
    {
        /// <summary>
        /// Untyped: nothing here checks the value against the parameter's comparison kind or
        /// against the field's data type.
        /// </summary>
        private object _value;
       
        /// <summary>
        /// Gets or sets the actual value for comparision in query.
        /// </summary>
        /// <value></value>
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
