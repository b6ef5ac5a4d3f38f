/*
 * Maps catalog objects into a functional area position row, built from two object kinds in turn. A
 * FunctionalArea object fills the nested FunctionalAreaRelational and the position's ids, state
 * and Deleted flag. A Diagram object then supplies DiagramYPos. The Diagram branch checks Deleted,
 * so running it after the FunctionalArea one lets a deleted position skip parsing.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Process.Catalog;
using Newtonsoft.Json.Linq;

namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    internal class FunctionalAreaPositionRelational : IRelationalFunctionalAreaPosition
    {
        public bool? IsSystem { get; set; }
        public int idFunctionalAreaPosition { get; set; }
        public int idFunctionalArea { get; set; }
        public int idWorkflow { get; set; }
        public int DiagramYPos { get; set; }
        public Guid guidFunctionalAreaPosition { get; set; }
        public short dplyFunctionalAreaPosition { get; set; }
        public bool Deleted { get; set; }
        public FunctionalAreaRelational FunctionalArea { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            if ((MetaDataCatalogObjectType)obj.Type == MetaDataCatalogObjectType.FunctionalArea)
            {
                // The nested area is reused when it is already present, so its own guid carries
                // across repeated mappings.
                FunctionalArea = FunctionalArea ?? new FunctionalAreaRelational();
                FunctionalArea.MapFromCatalog(obj, relationalObjectUtil);

                guidFunctionalAreaPosition = obj.Id;
                // The parent id must be set, because its Value is read directly and the workflow
                // is looked up from it.
                idWorkflow = relationalObjectUtil.GetRelationGuidId(obj.ParentId.Value, TableType.Workflow);
                idFunctionalAreaPosition = relationalObjectUtil.GetRelationGuidId(obj.Id, TableType.FunctionalAreaPosition);
                // This is read after the nested mapping, which is the step that sets
                // idFunctionalArea.
                idFunctionalArea = FunctionalArea.idFunctionalArea;
                dplyFunctionalAreaPosition = (short)obj.MetadataState;
                Deleted = obj.Deleted == 1;
            }
            else if ((MetaDataCatalogObjectType)obj.Type == MetaDataCatalogObjectType.Diagram && !Deleted)
            {
                var objJsonFaPosition = JObject.Parse(obj.Content);
                // DiagramYPos is the bottom edge: location.y plus size.height. For example, y 120
                // and height 80 give 200.
                DiagramYPos = relationalObjectUtil.StringToInt(objJsonFaPosition["location"]["y"].ToString()) + relationalObjectUtil.StringToInt(objJsonFaPosition["size"]["height"].ToString());
            }
        }
    }
}
