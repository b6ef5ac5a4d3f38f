/*
 * Maps a catalog XSL object into a relational row under its entity schema. The schema id comes
 * from the object's parent guid, its own id from its own guid, and its name through
 * RemoveGuidFromName. Description, file and direction are read from the JSON content only for
 * objects not marked deleted.
 */
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using System;
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational
{
    public class EntitySchemaXslRelationalAdapter : IRelationalEntitySchemaXsl
    {
        #region Interface implementation

        public bool? IsSystem { get; set; }

        public int IdEntitySchemaXsl { get; set; }

        public int IdEntitySchema { get; set; }

        public string XslName { get; set; }

        public string XslDescription { get; set; }

        public byte[] XslFile { get; set; }

        public short XslDirection { get; set; }

        public Guid GuidEntitySchemaXsl { get; set; }

        public short DplyEntitySchemaXsl { get; set; }

        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // No related
            GuidEntitySchemaXsl = obj.Id;
            // Related
            IdEntitySchema = relationalObjectUtil.GetRelationGuidId(obj.ParentId.Value, TableType.EntitySchema);
            // The XSL's own relational id is looked up by its catalog guid under the
            // EntitySchemaXsl table type.
            IdEntitySchemaXsl = relationalObjectUtil.GetRelationGuidId(obj.Id, TableType.EntitySchemaXsl);

            XslName = relationalObjectUtil.RemoveGuidFromName(obj.Name);
            // The deployment state is always 0 here, unlike facts, which take it from
            // MetadataState.
            DplyEntitySchemaXsl = 0;
            IsSystem = obj.IsSystem;
            Deleted = obj.Deleted == 1;
            if (!Deleted)
            {
                var content = Newtonsoft.Json.Linq.JObject.Parse(obj.Content);
                XslDescription = content["description"]?.ToString();
                // file and direction are required keys; description may be absent, and then it
                // stays null.
                XslFile = content["file"].ToObject<byte[]>();
                XslDirection = content["direction"].ToObject<short>();
            }
        }

        #endregion Interface implementation
    }
}
