using System;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    /// <summary>
    /// Class that represents the attribs data in the webtask
    /// </summary>
    public class MetadataVO
    {
        /// <summary>
        /// Most values, including DataType and OrderValue, are kept as strings and are not
        /// interpreted here.
        /// </summary>
        private string _displayName;
        private string _dataType;
        private string _orderValue;
        private string _fieldValue;
        /// <summary>
        /// Order and IsOrdered are independent; a nonzero Order does not imply IsOrdered.
        /// </summary>
        private int _order;
        private bool _isOrdered;
        private int _idAttrib;
        /// <summary>
        /// FieldName and Alias are separate; Alias is never set by the constructor.
        /// </summary>
        private string _fieldName;
        private bool _isParametricField;
        /// <summary>
        /// CountRecords, IsParametricField, IsFiltered and IsSmartInbox are never set by a
        /// constructor and keep their defaults unless assigned.
        /// </summary>
        private int _countRecords;
        private string _fieldFilterName;
        private string _fieldFilterDataType;
        private bool _isCustomColumn;
        /// <summary>
        /// This field is not backing the Alias property, which is auto-implemented.
        /// </summary>
        private string _alias;

        /// <summary>
        /// Display name property
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// Data type
        /// </summary>
        public string DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        /// <summary>
        /// Order value
        /// </summary>
        public string OrderValue
        {
            get { return _orderValue; }
            set { _orderValue = value; }
        }

        /// <summary>
        /// Field value
        /// </summary>
        public string FieldValue
        {
            get { return _fieldValue; }
            set { _fieldValue = value; }
        }

        /// <summary>
        /// Order
        /// </summary>
        public int Order
        {
            get { return _order; }
            set { _order = value; }
        }

        /// <summary>
        /// Is ordered
        /// </summary>
        public bool IsOrdered
        {
            get { return _isOrdered; }
            set { _isOrdered = value; }
        }

        /// <summary>
        /// Id attrib
        /// </summary>
        public int IdAttrib
        {
            get { return _idAttrib; }
            set { _idAttrib = value; }
        }

        /// <summary>
        /// Field name
        /// </summary>
        public string FieldName
        {
            get { return _fieldName; }
            set { _fieldName = value; }
        }

        /// <summary>
        /// Field Alias that the system will use instead of FieldName in case of the name isn't unique in BPM.
        /// </summary>
        public string Alias { get; set; }

        /// <summary>
        /// Value that indicates whether the field is parametric or not.
        /// </summary>
        public bool IsParametricField
        {
            get { return _isParametricField; }
            set { _isParametricField = value; }
        }

        /// <summary>
        /// Count records
        /// </summary>
        public int CountRecords
        {
            get { return _countRecords; }
            set { _countRecords = value; }
        }

        /// <summary>
        /// Property that defines the filter def name of the field
        /// </summary>
        public string FieldFilterName
        {
            get { return _fieldFilterName; }
            set { _fieldFilterName = value; }
        }

        /// <summary>
        /// Property that defines the filter field data type of the filter
        /// </summary>
        public string FieldFilterDataType
        {
            get { return _fieldFilterDataType; }
            set { _fieldFilterDataType = value; }
        }

        /// <summary>
        ///Property that defines if the metada is for a customized column
        /// </summary>
        public bool IsCustomColumn
        {
            get { return _isCustomColumn; }
            set { _isCustomColumn = value; }
        }

        /// <summary>
        /// Property that define the filter name of the field
        /// </summary>
        public bool IsFiltered { get; set; }

        /// <summary>
        /// The field's entity unique identifier.
        /// </summary>
        public Guid? EntityGuid { get; set; }

        /// <summary>
        /// Indicates if field is coming from a Smart Inbox Field.
        /// </summary>
        public bool IsSmartInbox { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public MetadataVO() { }

        /// <summary>
        /// Constructor
        /// </summary>
        public MetadataVO(string displayName, string dataType, string orderValue, string fieldValue,
                          int order, bool isOrdered, int idAttrib, string fieldName, bool isCustomColumn,
                          string filterFieldName = null, string filterFieldType = null, Guid? entityGuid = null)
        {
            // The optional filter name, filter type and entity GUID default to null when omitted.
            DisplayName = displayName;
            DataType = dataType;
            OrderValue = orderValue;
            FieldValue = fieldValue;
            Order = order;
            IsOrdered = isOrdered;
            IdAttrib = idAttrib;
            FieldName = fieldName;
            IsCustomColumn = isCustomColumn;
            // A null EntityGuid means no entity is attached.
            EntityGuid = entityGuid;
            // The parameter names are in a different order from the property names:
            // filterFieldName goes to FieldFilterName.
            FieldFilterName = filterFieldName;
            FieldFilterDataType = filterFieldType;
        }
    }
}
