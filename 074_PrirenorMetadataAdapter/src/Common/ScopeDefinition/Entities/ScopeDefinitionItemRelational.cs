/*
 * Fills a relational scope item definition row from a catalog object. The integer ids for the
 * item, its parent scope definition and any related entity are looked up from their GUIDs through
 * the relational utility. The remaining fields come from the object itself or, for items not
 * marked deleted, from its JSON content.
 */
namespace Prirenor.Metadata.Adapter.Common.ScopeDefinition.Entities
{
    using Prirenor.Catalog;
    using Prirenor.Metadata.Adapter.Interfaces;
    using Prirenor.Metadata.Scopes;
    using DataType = Prirenor.DA.Defs.EDataType;
    using Newtonsoft.Json.Linq;
    using System;

    internal class ScopeDefinitionItemRelational : IRelationalScopeDefinitionItem
    {
        public bool? IsSystem { get; set; }
        public int IdScopeItemDef { get; set; }
        public string SidName { get; set; }
        public int SidItemType { get; set; }
        public int SidDataType { get; set; }
        public Guid? GuidEnt { get; set; }
        public string SidDisplayName { get; set; }
        public string SidDescription { get; set; }
        public string SidHelpText { get; set; }
        public Guid? GuidScopeItemDef { get; set; }
        public int? DplyScopeItemDef { get; set; }
        public Guid? GuidScopeDef { get; set; }
        public int? IdEnt { get; set; }
        public int? IdScopeDef { get; set; }
        public int? SidDisplayType { get; set; }
        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            IdScopeItemDef = relationalObjectUtil.GetRelationGuidId(obj.Id, TableType.BaScopeItemDef);
            // The object must have a ParentId, because .Value throws InvalidOperationException
            // when it is null.
            IdScopeDef = relationalObjectUtil.GetRelationGuidId(obj.ParentId.Value, TableType.BaScopeDef);
            DplyScopeItemDef = obj.MetadataState;
            GuidScopeItemDef = obj.Id;
            GuidScopeDef = obj.ParentId;
            IsSystem = obj.IsSystem;
            SidName = obj.Name;
            Deleted = obj.Deleted == 1;

            // Deleted items skip content parsing, so their type, display, help and entity fields
            // keep their defaults.
            if (!Deleted)
            {
                var item = JObject.Parse(obj.Content);
                // When relatedEntity is absent, the null-conditional yields null and GuidEnt stays
                // null; when it is present, baref and ref must both exist.
                var guidEnt = item["relatedEntity"]?["baref"]["ref"].ToString();
                GuidEnt = !string.IsNullOrEmpty(guidEnt) ? new Guid(guidEnt) : (Guid?)null;
                // Enum names are matched ignoring case, and a name not in the enum makes
                // Enum.Parse throw.
                SidItemType = (int)Enum.Parse(typeof(ItemType), item["itemType"].ToString(), true);
                SidDataType = (int)Enum.Parse(typeof(DataType), item["dataType"].ToString(), true);
                SidDisplayName = item["displayName"].ToString();
                SidDescription = item["description"]?.ToString();
                SidHelpText = item["helpText"]?.ToString();
                // The entity id is looked up only when a related entity GUID was found; otherwise
                // it stays null.
                IdEnt = GuidEnt.HasValue ? (int?)relationalObjectUtil.GetRelationGuidId(GuidEnt.Value, TableType.Entity) : null;
            }
        }
    }
}
