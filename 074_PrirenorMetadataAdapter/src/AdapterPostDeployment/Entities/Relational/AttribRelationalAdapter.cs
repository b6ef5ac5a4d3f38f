/*
 * Fills an attribute row from a catalog object whose Content is JSON. MapFromCatalog sets the
 * identity fields first and stops there for deleted objects. Otherwise it parses the content and
 * turns GUID references into integer ids through IRelationalObjectUtil. It then reads the optional
 * column block and sets the external-source flags from the parent entity's sourceType. Last, it
 * derives the type codes with switches that give the same values as
 * AdapterAttributeDataTypeResolver's special-case table and +100 encryption offset.
 */
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Entities.Enum;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational
{
    public class AttribRelationalAdapter : IRelationalAttrib
    {
        #region Public Properties

        public bool? IsSystem { get; set; }

        public int AttribAttributeType { get; set; }

        public int AttribAutoExtSrc { get; set; }

        public string AttribDescription { get; set; }

        public string AttribDisplayName { get; set; }

        public int? AttribDisplayOrder { get; set; }

        public int AttribExclExtSrc { get; set; }

        public string AttribExtSrc { get; set; }

        public string AttribHelpText { get; set; }

        public string AttribName { get; set; }

        public int AttribSize { get; set; }

        public string AttribSrc { get; set; }

        public int AttribType { get; set; }

        public string DataType { get; set; }

        public string DefaultValue { get; set; }

        public short DplyAttrib { get; set; }

        public Guid GuidAttrib { get; set; }

        public bool? HasDefaultValue { get; set; }

        public int IdAttrib { get; set; }

        public int? IdCalcRule { get; set; }

        public int? IdConstraintRule { get; set; }

        public Guid? IdContentType { get; set; }

        public int IdEnt { get; set; }

        public int? IdEntRelated { get; set; }

        public int? NumericPrecision { get; set; }

        public int? NumericScale { get; set; }

        public int PrirenorType { get; set; }

        public bool Automapped { get; set; }

        public bool Deleted { get; set; }

        #endregion Public Properties

        #region Interface Implementation

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            GuidAttrib = obj.Id;
            // The integer id is looked up from the attribute's GUID against the Attrib table.
            IdAttrib = relationalObjectUtil.GetRelationGuidId(obj.Id, TableType.Attrib);
            AttribName = obj.Name;
            // The state and both rule ids are reset on every call, whatever the catalog content
            // holds.
            DplyAttrib = 0;
            IdCalcRule = null;
            IdConstraintRule = null;
            IsSystem = obj.IsSystem;
            // Only the value 1 counts as deleted; any other value maps as live.
            Deleted = obj.Deleted == 1;

            // A deleted attribute keeps only its id, name, system and deleted fields, and its
            // content is never parsed.
            if (Deleted)
                return;

            //Parse content
            var objContent = JObject.Parse(obj.Content);
            // displayName and source are required. A missing key gives null, and ToString on it
            // throws. The fields that follow use ?. and stay null when absent.
            AttribDisplayName = objContent["displayName"].ToString();
            AttribSrc = objContent["source"].ToString();
            AttribDescription = objContent["description"]?.ToString();
            AttribHelpText = objContent["helpText"]?.ToString();
            AttribDisplayOrder = objContent["order"]?.ToObject<int>();
            // ParentId must be set, and it is resolved against the Entity table.
            IdEnt = relationalObjectUtil.GetRelationGuidId(obj.ParentId.Value, TableType.Entity);
            Automapped = objContent["automapped"]?.ToObject<bool>() ?? false;

            //Relationship to other entity if any
            string idcontenttype = objContent["idContentType"]?["baref"]["ref"].ToString();
            string relatedEntity = objContent["relatedEntity"]?["baref"]["ref"].ToString();

            // A non-empty value that is not a valid GUID makes the Guid constructor throw
            // FormatException.
            IdContentType = !string.IsNullOrEmpty(idcontenttype) ? new Guid(idcontenttype) : (Guid?)null;
            IdEntRelated = !string.IsNullOrEmpty(relatedEntity) ? relationalObjectUtil.GetRelationGuidId(new Guid(relatedEntity), TableType.Entity) : (int?)null;

            var columnJToken = objContent["column"];
            if (columnJToken != null)
            {
                // When a column block exists, size is required and both numeric fields are
                // optional. Without the block, AttribSize keeps its default and HasDefaultValue is
                // not set.
                AttribSize = columnJToken["size"].ToObject<int>();
                // An explicit JSON null becomes C# null, so "defaultValue": null gives
                // HasDefaultValue false, while "defaultValue": "" gives "" and HasDefaultValue
                // true.
                DefaultValue = columnJToken["defaultValue"]?.Type == JTokenType.Null ? null : columnJToken["defaultValue"]?.ToString();
                NumericPrecision = columnJToken["numericPrecision"]?.ToObject<int>();
                NumericScale = columnJToken["numericScale"]?.ToObject<int>();
                HasDefaultValue = DefaultValue != null;
            }

            //External Source - reading entities to know whether or not it is an external entity, in which case it shouldn't have external source on
            var catalogs = relationalObjectUtil.GetCatalogDictionary();
            // The parent entity must be present in the catalog dictionary. Its sourceType is
            // parsed case-insensitively, and an unknown name makes Enum.Parse throw.
            var parentEntityJson = JObject.Parse(catalogs[obj.ParentId.Value].Content);
            var objectsource = (EntitySourceType)Enum.Parse(typeof(EntitySourceType), parentEntityJson["sourceType"].ToString(), true);
            var isPrirenorDB = objectsource == EntitySourceType.Prirenor || objectsource == EntitySourceType.Revers;

            var externalJToken = objContent["external"];
            // External-source settings apply only to Prirenor or Revers entities. Other entities
            // always get exclude=1 and autoFill=0.
            if (externalJToken != null && isPrirenorDB)
            {
                // Inside the external block, exclude and autoFill are required booleans stored as
                // 1 or 0, and source is optional.
                AttribExclExtSrc = externalJToken["exclude"].ToObject<bool>() ? 1 : 0;
                AttribAutoExtSrc = externalJToken["autoFill"].ToObject<bool>() ? 1 : 0;
                AttribExtSrc = externalJToken["source"]?.ToString();
            }
            else
            {
                // A Prirenor or Revers entity with no external block gets exclude 0, autoFill 0
                // and no source.
                AttribExclExtSrc = isPrirenorDB ? 0 : 1;
                AttribAutoExtSrc = 0;
                AttribExtSrc = null;
            }

            // The type is parsed case-insensitively and is required. Encryption defaults to false
            // when the key is absent.
            var prireNorType = (AttribType)Enum.Parse(typeof(AttribType), objContent["type"].ToString(), true);
            var isencrypted = objContent["encrypted"]?.ToObject<bool>() ?? false;
            AttribType = GetAttribType(prireNorType);
            AttribAttributeType = GetAttribAttributeType(prireNorType, isencrypted);
            // When not encrypted, the column type is delegated to relationalObjectUtil using the
            // enum's integer value.
            if (!isencrypted)
                DataType = relationalObjectUtil.GetDataTypeFromEnumAttribType((int)prireNorType);
            else
                DataType = "IMAGE";
        }
        #endregion

        #region Support Methods

        private int GetAttribType(AttribType attribType)
        {
            // ShortText, Long_file and Local give 2, Short_file and Route give 4, and any other
            // type its own integer.
            switch (attribType)
            {
                case Metadata.Entities.Enum.AttribType.ShortText:
                case Metadata.Entities.Enum.AttribType.Long_file:
                case Metadata.Entities.Enum.AttribType.Local:
                    return 2;
                case Metadata.Entities.Enum.AttribType.Short_file:
                case Metadata.Entities.Enum.AttribType.Route:
                    return 4;
                default:
                    return (int)attribType;
            }
        }

        private int GetAttribAttributeType(AttribType attribType, bool isencrypted)
        {
            // The five special types get fixed codes 1001 to 1005 regardless of encryption. For
            // example, an encrypted Route still gives 1003, while its DataType becomes "IMAGE".
            switch (attribType)
            {
                case Metadata.Entities.Enum.AttribType.Long_file:
                    return 1001;
                case Metadata.Entities.Enum.AttribType.Short_file:
                    return 1002;
                case Metadata.Entities.Enum.AttribType.Route:
                    return 1003;
                case Metadata.Entities.Enum.AttribType.Local:
                    return 1004;
                case Metadata.Entities.Enum.AttribType.ShortText:
                    return 1005;
                default:
                    var val = (int)attribType;
                    // Any other type adds 100 when encrypted, so a type whose integer is 7 gives
                    // 107.
                    return isencrypted ? val + 100 : val;
            }
        }

        #endregion
    }
}
