/*
 * Maps a catalog entity-schema object into a relational row. Ids come from the util by guid, and
 * the owning entity comes from the object's catalog parent. Description, XML and the default flag
 * are read from the JSON content only when the object is not marked deleted.
 */
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using System;
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational
{
    public class EntitySchemaRelationalAdapter : IRelationalEntitySchema
    {
        #region Interface implementation

        public bool? IsSystem { get; set; }

        public int IdEntitySchema { get; set; }

        public int IdEnt { get; set; }

        public string EntSchName { get; set; }

        public string EntSchDescription { get; set; }

        public byte[] EntSchXml { get; set; }

        public bool EntSchDefault { get; set; }

        public Guid GuidEntitySchema { get; set; }

        public short DplyEntitySchema { get; set; }

        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // No related
            GuidEntitySchema = obj.Id;
            IdEntitySchema = relationalObjectUtil.GetRelationGuidId(obj.Id, TableType.EntitySchema);

            // Related
            IdEnt = relationalObjectUtil.GetRelationGuidId(obj.ParentId.Value, TableType.Entity);

            // The catalog name is passed through RemoveGuidFromName before it is stored.
            EntSchName = relationalObjectUtil.RemoveGuidFromName(obj.Name);

            DplyEntitySchema = 0;
            IsSystem = obj.IsSystem;
            Deleted = obj.Deleted == 1;
            if (!Deleted)
            {
                var content = Newtonsoft.Json.Linq.JObject.Parse(obj.Content);
                EntSchDescription = content["description"]?.ToString();
                // xml is a required key; description may be absent and stay null, and a missing
                // default falls back to false.
                EntSchXml = content["xml"].ToObject<byte[]>();
                EntSchDefault = content["default"]?.ToObject<bool>() ?? false;
            }
        }

        #endregion Interface implementation
    }
}
