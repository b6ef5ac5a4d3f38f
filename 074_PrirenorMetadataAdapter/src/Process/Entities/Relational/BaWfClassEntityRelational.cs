/*
 * Maps a catalog object into a row that links a workflow class, an entity and an attribute.
 * MapFromCatalog takes the row's guid from the object id and resolves the row id and the parent
 * workflow class id through relationalObjectUtil. Unless the object is deleted, it then parses the
 * JSON content for the attribute and entity guids and resolves those to ids too.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using Newtonsoft.Json.Linq;

namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    internal class BaWfClassEntityRelational : IRelationalBaWfClassEntity
    {
        public bool? IsSystem { get; set; }
        public int IdWfClassEntity { get; set; }
        public int IdAttrib { get; set; }
        public int IdWfClass { get; set; }
        public int IdEnt { get; set; }
        public Guid GuidWfClassEntity { get; set; }
        public short DplyWfClassEntity { get; set; }
        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            IdWfClassEntity = relationalObjectUtil.GetRelationGuidId(obj.Id, TableType.BaWfClass_Entity);
            // The parent id must be set, because its Value is read directly and the workflow class
            // is looked up from it.
            IdWfClass = relationalObjectUtil.GetRelationGuidId(obj.ParentId.Value, TableType.WfClass);
            GuidWfClassEntity = obj.Id;
            // The metadata state is narrowed to a short for the dply column.
            DplyWfClassEntity = (short)obj.MetadataState;
            Deleted = obj.Deleted == 1;

            if (!Deleted)
            {
                var objJsonWfClassEntity = JObject.Parse(obj.Content);
                // Both refs are read without null checks, so the content must hold
                // attrib.baref.ref and entity.baref.ref as guid strings.
                var guidAttribString = objJsonWfClassEntity["attrib"]["baref"]["ref"].ToString();
                var guidEntString = objJsonWfClassEntity["entity"]["baref"]["ref"].ToString();

                IdAttrib = relationalObjectUtil.GetRelationGuidId(new Guid(guidAttribString), TableType.Attrib);
                IdEnt = relationalObjectUtil.GetRelationGuidId(new Guid(guidEntString), TableType.Entity);
            }
        }
    }
}
