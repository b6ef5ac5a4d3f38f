using Prirenor.DA.Defs;
using PrireNor.Defs;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Persists which local column stores each external business key column, so a stored key table
    /// can be read after the metadata changes.
    /// </summary>
    internal class BusinessKeyMapping
    {
        /// <summary>
        /// Represents a List of BusinessKeyMappingItem items
        /// </summary>
        private List<BusinessKeyMappingItem> _items;

        /// <summary>
        /// Represents the current version
        /// </summary>
        internal string Version = "1";

        /// <summary>
        /// Default constructor
        /// </summary>
        protected BusinessKeyMapping()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="items">List of BusinessKeyMappingItem items</param>
        protected BusinessKeyMapping(List<BusinessKeyMappingItem> items)
        {
            _items = items;
        }

        /// <summary>
        /// Gets or sets the list of Business Key Mappings
        /// The external column name will be the one we get from the business key when it was created.
        /// 
        /// So, this won't be resolved from the external custom source 
        /// i.e external table mapping may have been in the required format YYYYMMDD - SAP Data Def
        /// 
        /// This just is used to open an entity and allow us to work with it locally for reporting purposes and virtual entity relationships
        /// </summary>
        /// <remarks>
        /// Is not possible use Get instead of JsonIgnore because the Newtonsoft serializator is not able to deserialize anything
        /// </remarks>
        [JsonProperty]
        public List<BusinessKeyMappingItem> Items
        {
            get
            {
                return _items;
            }

            private set
            {
                _items = value;
            }
        }

        /// <summary>
        ///  Returns the corresponding local column (element) associated to a specified external column.
        ///  Columns are compared case-insensitively.        
        /// </summary>
        public string GetLocalColumn(string columnName)
        {
            foreach (var item in _items)
            {
                if (string.Compare(item.ExternalColumnName, columnName, System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return item.LocalColumnName;
                }
            }
            // An unknown column is a hard error, not a null result, so callers cannot tell a
            // missing mapping from a failure except by the exception.
            throw new System.Exception("invalid mapping");
        }

        /// <summary>
        /// Serialize the object into a Json object
        /// </summary>
        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Deserialize ior convert from string
        /// </summary>
        public static BusinessKeyMapping Deserialize(string serializedValue)
        {
            // Returns null for a JSON "null" input.
            return JsonConvert.DeserializeObject<BusinessKeyMapping>(serializedValue);
        }

        /// <summary>
        /// Build a Business key mapping from BusinessKeyMetadata
        /// </summary>
        /// <param name="businessKey">Business key</param>
        /// <returns></returns>
        public static BusinessKeyMapping FromBusinessKey(BusinessKeyMetadata businessKey)
        {
            // Items keep the metadata order, which gives a stable serialized form for the same
            // metadata.
            var result = new List<BusinessKeyMappingItem>(businessKey.Size);

            for (var i = 0; i < businessKey.Size; i++)
            {
                var metadataItem = businessKey[i];
                var item = new BusinessKeyMappingItem
                {
                    LocalColumnName = metadataItem.LocalColumnName,
                    ExternalColumnName = metadataItem.ColumnName,
                };
                result.Add(item);
            }

            return new BusinessKeyMapping(result);
        }

        internal class BusinessKeyMappingItem
        {
            /// <summary>
            /// Local column name
            /// </summary>
            public string LocalColumnName;

            /// <summary>
            /// External column name
            /// </summary>
            public string ExternalColumnName;
        }
    }
}
