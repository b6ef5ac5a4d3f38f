/*
 * Fills a relational scope definition row from a catalog object. GUID, state, parent and system
 * flag are copied, the integer id is looked up from the GUID through the relational utility, and
 * Deleted is true only when the catalog flag equals 1.
 */
namespace Prirenor.Metadata.Adapter.Common.ScopeDefinition.Entities
{
    using Prirenor.Catalog;
    using Prirenor.Metadata.Adapter.Interfaces;
    using System;

    internal class ScopeDefinitionRelational : IRelationalScopeDefinition
    {
        public bool? IsSystem { get; set; }
        public Guid? GuidScopeDef { get; set; }
        public int? DplyScopeDef { get; set; }
        public Guid? GuidParent { get; set; }
        public int IdScopeDef { get; set; }
        public string SdScopeDefName { get; set; }
        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            GuidScopeDef = obj.Id;
            DplyScopeDef = obj.MetadataState;
            IdScopeDef = relationalObjectUtil.GetRelationGuidId(obj.Id, TableType.BaScopeDef);
            // The name is always cleared rather than taken from the catalog object.
            SdScopeDefName = null;
            GuidParent = obj.ParentId;
            IsSystem = obj.IsSystem;
            Deleted = obj.Deleted == 1;
        }
    }
}
