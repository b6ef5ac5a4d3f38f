/*
 * Maps a catalog fact object into a relational fact row linking two entities. The left entity is
 * the fact's catalog parent; the right entity comes from the content's rightEntity reference.
 * Both, like the optional parent relation, are turned into ids through the util. Content is parsed
 * only when the object is not marked deleted; otherwise only ids, name, deployment state and flags
 * are set.
 */
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Entities.Enum;
using Newtonsoft.Json.Linq;
using System;
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational
{
    public class FactRelationalAdapter : IRelationalFact
    {
        #region Interface implementation

        public bool? IsSystem { get; set; }

        public int IdFact { get; set; }

        public string FactName { get; set; }

        public string FactDisplayName { get; set; }

        public short IdFactRelationType { get; set; }

        public string FactSrc { get; set; }

        public int IdLeftEntity { get; set; }

        public int IdRightEntity { get; set; }

        public Guid GuidFact { get; set; }

        public short DplyFact { get; set; }

        public bool FactLogged { get; set; }

        public bool Bidirectional { get; set; }

        public int? IdParentRelation { get; set; }

        public int? FactDisplayOrder { get; set; }

        public bool IsVisible { get; set; }

        public bool Automapped { get; set; }

        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // No related
            IdFact = relationalObjectUtil.GetRelationGuidId(obj.Id, TableType.Fact);
            // ParentId must be set; Value throws for a fact without a parent.
            IdLeftEntity = relationalObjectUtil.GetRelationGuidId(obj.ParentId.Value, TableType.Entity);
            FactName = obj.Name;
            GuidFact = obj.Id;
            // The deployment state is the numeric value of the catalog MetadataState.
            DplyFact = (short)obj.MetadataState;
            IsSystem = obj.IsSystem;
            Deleted = obj.Deleted == 1;
            if (!Deleted)
            {
                var content = JObject.Parse(obj.Content);
                FactDisplayName = content["displayName"]?.ToString();
                FactSrc = content["source"]?.ToString();
                // logged, bidirectional, visible and rightEntity are read without null checks.
                // displayName, source and order stay null when absent, and automapped defaults to
                // false.
                FactLogged = content["logged"].ToObject<bool>();
                Bidirectional = content["bidirectional"].ToObject<bool>();
                FactDisplayOrder = content["order"]?.ToObject<int>();
                IsVisible = content["visible"].ToObject<bool>();
                Automapped = content["automapped"]?.ToObject<bool>() ?? false;

                // Related
                var guidRightEnt = content["rightEntity"]["baref"]["ref"].ToString();
                IdRightEntity = relationalObjectUtil.GetRelationGuidId(new Guid(guidRightEnt), TableType.Entity);
                var guidLeftRelation = content["parentRelation"]?["baref"]["ref"].ToString();
                // With no parentRelation, IdParentRelation stays null; otherwise the referenced
                // fact's id is looked up under the Fact table type.
                IdParentRelation = !string.IsNullOrEmpty(guidLeftRelation) ? (int?)relationalObjectUtil.GetRelationGuidId(new Guid(guidLeftRelation), TableType.Fact) : null;

                // Factrelational type
                string relationalType = content["relationalType"]?.ToString();
                // relationalType is parsed case-insensitively into FactRelationalType and stored
                // as its number; a name that is not a member throws.
                IdFactRelationType = (short)(FactRelationalType)Enum.Parse(typeof(FactRelationalType), relationalType, true);
            }
        }

        #endregion Interface implementation
    }
}
