#region Header

// <summary>Value Object Entity Metadata</summary>

#endregion

#region Using

using PrireNor.Web.Services.Rest.Base.ValueObject;
using Prirenor.UtilCommon.JSON;

using System;
using System.Collections.Generic;
using Newtonsoft.Json;

#endregion

namespace PrireNor.Web.Services.Rest.EntityHandler.Model.ValueObject
{
    /// <summary>
    /// Describes one entity attribute: id, data type, display type, maximum length and related
    /// values. It can also carry a whole listing made of header attributes, data rows as a
    /// JSONArray, pagination and the entity's admin data. The JSON output is shaped by
    /// Newtonsoft.Json attributes on the members.
    /// </summary>
    public class EntityMetadata
    {
        #region Properties

        private int _idAttrib;
        public int IdAttrib
        {
            get { return _idAttrib; }
            set { _idAttrib = value; }
        }
        
        private int _dataType;
        public int DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        private int _displayType;
        public int DisplayType
        {
            get { return _displayType; }
            set { _displayType = value; }
        }

        private int _maxLength;
        public int MaxLength
        {
            get { return _maxLength; }
            set { _maxLength = value; }
        }

        /// <summary>
        /// The surrogate key flag is marked JsonIgnore, so it is not written to the JSON and only
        /// server-side code reads it.
        /// </summary>
        private bool _isSurrogateKey;
        /// <summary>
        /// Indicates if the Attribute is a surrogate Key
        /// </summary>
        [JsonIgnore]
        public bool isSurrogateKey
        {
            get { return _isSurrogateKey; }
            set { _isSurrogateKey = value; }
        }

        private string _displayName;
        /// <summary>
        /// DisplayName, FieldValue, FieldSource, EntityHeaderList, RelatedEntity and MasterEntity
        /// all carry JsonIgnore. Newtonsoft.Json's default opt-out mode therefore leaves them out
        /// of the output, even though they also carry a JsonProperty attribute.
        /// </summary>
        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        private string _fieldValue;
        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string FieldValue
        {
            get { return _fieldValue; }
            set { _fieldValue = value; }
        }

        private string _fieldSource;
        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string FieldSource
        {
            get { return _fieldSource; }
            set { _fieldSource = value; }
        }
                
        private string _orderValue;        
        private int _order;
        private bool _isOrdered;
        private bool _isParametricField;
        private int _countRecords;
        private string _fieldFilterName;
        private string _fieldFilterDataType;


        private List<EntityMetadata> _entityHeaderList;
        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<EntityMetadata> EntityHeaderList
        {
            get { return _entityHeaderList; }
            set { _entityHeaderList = value; }
        }

        /// <summary>
        /// EntityDataList has no JSON attributes, so it is written even when it is null.
        /// </summary>
        private JSONArray _entityDataList;
        public JSONArray EntityDataList
        {
            get { return _entityDataList; }
            set { _entityDataList = value; }
        }
        

        /// <summary>
        /// PagInfo and EntityAdmin likewise carry no attributes and are always written, as null
        /// when unset.
        /// </summary>
        private PaginationInfo _pagInfo;
        public PaginationInfo PagInfo
        {
            get { return _pagInfo; }
            set { _pagInfo = value; }
        }

        private EntityAdminVO _entityAdmin;
        public EntityAdminVO EntityAdmin
        {	
            get { return _entityAdmin;}
            set { _entityAdmin = value;}
        }

        /// <summary>
        /// GuidAttribute is serialized but omitted from the JSON when it has no value.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Guid? GuidAttribute { get; set; }
        
        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Guid? RelatedEntity { get; set; }

        
        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? MasterEntity { get; set; }


        /// <summary>
        /// AttributeType is a plain int with no attributes and is written as 0 when unset.
        /// </summary>
        public int AttributeType { get; set; }
                
        #endregion

        #region Constructor

        /// <summary>
        /// Leaves every member at its default, for example when one attribute's fields are filled
        /// in one by one.
        /// </summary>
        public EntityMetadata()
        {
        }

        /// <summary>
        /// Builds a listing result from the header attributes, data rows, admin data (oEnt) and
        /// pagination. The per-attribute fields such as IdAttrib and DataType stay 0.
        /// </summary>
        public EntityMetadata(List<EntityMetadata> entityHeaderList, JSONArray entityDataList, EntityAdminVO oEnt, PaginationInfo pagInfo)
        {
            this.EntityHeaderList = entityHeaderList;
            this.EntityDataList = entityDataList;
            this.PagInfo = pagInfo;
            this.EntityAdmin = oEnt;
        }
        #endregion

    }
}
