using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ServiceStack.Text;

namespace Prirenor.Cloud.Catalog.Common
{
    [DataContract]
    public class CatalogObject
    {
        /// <summary>
        /// Holds the parsed form of Content for GetContentAsJson. It is not a data member and is
        /// not copied by Clone.
        /// </summary>
        private JsonObject deserializedContentCache;

        /// <summary>
        /// The Content text from which deserializedContentCache was parsed.
        /// </summary>
        private string deserializedContentCacheSource;

        /// <summary>
        /// Id of the catalog object. This is a required field
        /// </summary>
        [DataMember(Name = "id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Parent Id of the catalog object. This is an optional field.
        /// Note: If the parent Id does not exist in DB or is a deleted record, the object cannot be inserted/ updated 
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "parentId")]
        public Guid? ParentId { get; set; }

        /// <summary>
        /// Catalog object name. This is a required field
        /// </summary>
        [DataMember(Name = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Catalog object type name. This is a required field
        /// </summary>
        [DataMember(Name = "type")]
        public string Type { get; set; }

        /// <summary>
        /// Catalog object type Id. This is an optional field
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "typeId")]
        public int? TypeId { get; set; }

        /// <summary>
        /// Catalog object content as string. This is an optional field
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "contentAsString")]
        public string Content { get; set; }

        /// <summary>
        /// Catalog object content as a json object. This is an optional field
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "content")]
        public JsonObject ContentAsJson { get; set; }

        /// <summary>
        /// Catalog object content with expanded references. This is an optional field
        /// Setting this property to a non-null value when calling Upsert will update the field "Content" with the value of "ContentWithReferences"
        /// </summary>        
        [DataMember(EmitDefaultValue = false, Name = "contentExpanded")]
        public string ContentWithReferences { get; set; }

        /// <summary>
        /// Indicates whether or not the object should be overwritten by a change in the parent Object.
        /// Default value is false.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "deployOnParent")]
        public bool? DeployOnParent { get; set; }

        /// <summary>
        /// Indicates the name of the user that submitted the last modification to the catalog object
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "modifiedByUser")]
        public string ModifiedByUser { get; set; }

        /// <summary>
        /// Indicates whether or not a catalog object has been deleted. 
        /// Delete operations are actually done as updates with this flag set to true, so the object still exists in the database
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "deleted")]
        public bool Deleted { get; set; }

        /// <summary>
        /// Indicates the Id of the root Object derived from this one.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "rootObject")]
        public Guid? RootObject { get; set; }

        /// <summary>
        /// Sets the change set in which this object was modified
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "changeSetId")]
        public int ChangeSetId { get; set; }

        /// <summary>
        /// Set the content format for putting it in the database
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "contentFormat")]
        public ContentFormat Format { get; set; }

        /// <summary>
        /// Tags for the catalog object
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "tags")]
        public List<Tag> Tags { get; set; }

        /// <summary>
        /// Indexes for the catalog object
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "indexedBy")]
        public List<Index> IndexedBy { get; set; }

        /// <summary>
        /// Action to perform on the object
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "Action")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ObjectAction Action { get; set; }

        /// <summary>
        /// Read only value. Indicates whether or not the object is overwritten.
        /// This value is only returned by the catalog service when querying child elements, 
        /// joining plugin content over solution content.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "hasOverride")]
        public bool? HasOverride { get; set; }

        /// <summary>
        /// Read only value. Indicates whether or not the object is part of the system.
        /// This value is only returned by the catalog service when querying solution or plugin elements
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "isSystem")]
        public bool? IsSystem { get; set; }

        /// <summary>
        /// Read only value. Indicates whether or not the object is in production.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "isInProduction")]
        public bool? IsInProduction { get; set; }

        /// <summary>
        /// Read only value. Indicates when the object was last modified in context for the service.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "ModifiedDate")]
        public DateTime? ModifiedDate { get; set; }

        /// <summary>
        /// Excluded from serialization; it stays local to the process that set it.
        /// </summary>
        [IgnoreDataMember]
        public int Version { get; set; }

        [IgnoreDataMember]
        public bool Synchronized { get; set; }

        /// <summary>
        /// Indicates children elements for this object. This value is optional and can be used in conjunction with the GetChildObjectsFlag
        /// supported by the catalogService SDK
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "children")]
        public List<CatalogObject> Children { get; set; }

        /// <summary>
        /// Indicates references for this object. This value is optional and can be used in conjunction with the GetReferencedObjectsFlag
        /// supported by the catalogService SDK
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "references")]
        public List<CatalogObject> References { get; set; }

        /// <summary>
        /// A flag to force the catalog service to analyse any modifications to the entity 
        /// outside Entity Metadata or Entity Fields.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "updateContent")]
        public bool UpdateContent { get; set; }

        /// <summary>
        /// A flag used by the catalog service to remove the "contentWithReferences" property.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "removeExpandedContent")]
        public bool RemoveExpandedContent { get; set; }

        /// <summary>
        /// Excluded from serialization, like Version and Synchronized.
        /// </summary>
        [IgnoreDataMember]
        public string HashCode { get; set; }

        /// <summary>
        /// Size of Content in UTF-8 bytes; 0 when there is no content.
        /// </summary>
        [IgnoreDataMember]
        public int ContentSize
        {
            get { return Content == null ? 0 : System.Text.Encoding.UTF8.GetByteCount(Content); }
        }

        /// <summary>
        /// Creates the tag list on first use so callers need not check for null. Duplicate tags are
        /// not rejected.
        /// </summary>
        public void AddTag(Tag newTag)
        {
            if (Tags == null)
                Tags = new List<Tag>();

            Tags.Add(newTag);
        }

        /// <summary>
        /// Creates the index list on first use. Duplicate indexes are not rejected.
        /// </summary>
        public void AddIndex(Index newIndex)
        {
            if (IndexedBy == null)
                IndexedBy = new List<Index>();

            IndexedBy.Add(newIndex);            
        }

        public JsonObject GetContentAsJson()
        {
            // ContentAsJson takes precedence over Content; if both are set, the text content is
            // ignored here.
            if (ContentAsJson != null)
            {
                return ContentAsJson;
            }
            // When only text content is set, it is parsed once and the result kept, so repeated
            // calls return the same JsonObject instance. When Content is later changed, the new
            // Content value is parsed again on the next call.
            if (Content != null)
            {
                if (deserializedContentCache == null || deserializedContentCacheSource != Content)
                {
                    deserializedContentCache = ServiceStack.Text.JsonSerializer.DeserializeFromString<JsonObject>(Content);
                    deserializedContentCacheSource = Content;
                }
                return deserializedContentCache;
            }
            return null;
        }

        /// <summary>
        /// Does nothing when Content is null, so an existing ContentAsJson is left as it is.
        /// </summary>
        public void SwitchContentTextForJson()
        {
            if (Content != null)
            {
                // Unlike GetContentAsJson, this always parses afresh and does not use or fill the
                // cache. After it runs, only ContentAsJson holds the content, so serialization
                // emits "content" and omits "contentAsString".
                ContentAsJson = ServiceStack.Text.JsonSerializer.DeserializeFromString<JsonObject>(Content);
                Content = null;
            }
        }

        /// <summary>
        /// Makes a lightweight copy: only the fields listed below are carried over. ContentAsJson,
        /// ContentWithReferences, IndexedBy, Children, References, Format, Action, ChangeSetId,
        /// RootObject and the other flags are left at their defaults in the copy.
        /// </summary>
        public CatalogObject Clone(bool removeContent)
	    {
            CatalogObject output = new CatalogObject
            {
                Id = Id,
                Content = removeContent ? null : Content,
                DeployOnParent = DeployOnParent,
                Name = Name,
                ParentId = ParentId,
                Deleted = Deleted,
                ModifiedByUser = ModifiedByUser,
                ModifiedDate = ModifiedDate,
                Type = Type,
                TypeId = TypeId,
                Tags = Tags != null ? Tags.Select(t => t.Clone()).ToList() : null,
                IsSystem = IsSystem                
            };

            return output;
	    }

        /// <summary>
        /// Copies every field, so switching the copy's content leaves this object as it is.
        /// </summary>
        internal CatalogObject ShallowCopy()
        {
            return (CatalogObject)MemberwiseClone();
        }

        [DataContract]
        public class Tag
        {
            [DataMember(Name = "name")]
            public string Name { get; set; }
          
            /// <summary>
            /// Read-only mirror of Name, written out under "indexName" as well as "name". It has no
            /// setter, so on deserialization only "name" sets the value.
            /// </summary>
            [DataMember(Name = "indexName")]
            public string IndexName { get { return Name; } }

            [DataMember(Name = "value")]
            public string Value { get; set; }

            /// <summary>
            /// Not part of the data contract, so it is lost when a tag is serialized; Clone still
            /// copies it within the process.
            /// </summary>
            [IgnoreDataMember]
            internal Guid ObjectId { get; set; }

            [DataMember(Name = "tagId")]
            public Guid? Type { get; set; }

	        public Tag Clone()  
	        {
                return new Tag() 
                {
                    Name = Name,
                    Value = Value,
                    Type = Type,
                    ObjectId = ObjectId
                };
	        }
        }

        [DataContract]
        public class Index
        {
            [DataMember(Name = "name")]
            public string Name { get; set; }

            [DataMember(Name = "source")]
            public Guid Source { get; set; }

            /// <summary>
            /// Not part of the data contract, so it does not survive serialization.
            /// </summary>
            [IgnoreDataMember]
            internal Guid ObjectId { get; set; }
        }

        [DataContract]
        public class Reference
        {
            /// <summary>
            /// These members carry no DataMember attribute, so with DataContract serialization they
            /// are not written out.
            /// </summary>
            public bool Deleted { get; set; }

            public Guid Pointer { get; set; }

            public Guid Referrer { get; set; }

            public Guid? Root { get; set; }

            public Guid Target { get; set; }
        }

        public enum ContentFormat
        {
            /// <summary>
            /// The numeric values may be stored or sent on the wire, so existing numbers should not
            /// be changed.
            /// </summary>
            Text = 0,
            Json = 1,
            /// <summary>
            /// Values 2 and 3 both hold Base64 text of LZ4-compressed bytes and differ only in the
            /// text encoding of the bytes before compression.
            /// </summary>
            Base64UnicodeLz4 = 2, // expecte unicode byte array
            Base64UTF8Lz4 = 3, // expecte UTF8 byte array
        }

        public enum ObjectAction
        {
            /// <summary>
            /// The EnumMember names give the wire strings under DataContract serialization; on the
            /// property, StringEnumConverter writes the enum as a string for Newtonsoft.Json.
            /// </summary>
            [EnumMember(Value = "merge")]
            Merge = 0,
            [EnumMember(Value = "delete")]
            Delete = 1,
            [EnumMember(Value = "updateContent")]
            UpdateContent = 2
        }
    }
}
