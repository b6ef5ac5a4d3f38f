/*
 * Maps a functional area catalog object into a relational row. MapFromCatalog keeps or creates the
 * area's own guid, registers it against the catalog object id, resolves the integer id, and copies
 * the name and state. Only non-deleted objects have their JSON parsed for display name and
 * description.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using Newtonsoft.Json.Linq;

namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    public class FunctionalAreaRelational : IRelationalFunctionalArea
    {
        public bool? IsSystem { get; set; }
        public int idFunctionalArea { get; set; }
        public string faName { get; set; }
        public string faDisplayName { get; set; }
        public string faDescription { get; set; }
        public Guid guidFunctionalArea { get; set; }
        public int? DiagramYPos { get; set; }
        public short dplyFunctionalArea { get; set; }
        public int? idParentFunctionalArea { get; set; }
        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // The area guid is kept apart from obj.Id, which FunctionalAreaPositionRelational uses
            // as the position guid.
            if (guidFunctionalArea == Guid.Empty)
            {
                guidFunctionalArea = Guid.NewGuid();
            }
            relationalObjectUtil.AddToAreaPositionToAreaDictionary(obj.Id, guidFunctionalArea);
            idFunctionalArea = relationalObjectUtil.GetRelationGuidId(guidFunctionalArea, TableType.FunctionalArea);
            faName = obj.Name;
            // DiagramYPos is reset to 0 on each mapping; the y position taken from a diagram is
            // stored on the position row instead.
            DiagramYPos = 0;
            dplyFunctionalArea = (short)obj.MetadataState;
            Deleted = obj.Deleted == 1;

            if (!Deleted)
            {
                var objJsonFA = JObject.Parse(obj.Content);
                // displayName is required in the content, while a missing description passes null
                // to FormatDescription.
                faDisplayName = objJsonFA["displayName"].ToString();
                faDescription = relationalObjectUtil.FormatDescription(objJsonFA["description"]?.ToString());
            }
        }
    }
}
