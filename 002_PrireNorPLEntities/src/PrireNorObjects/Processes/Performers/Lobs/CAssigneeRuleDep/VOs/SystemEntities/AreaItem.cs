/*
 * Wraps a loaded Area so the assignee rule manager can handle it as an ISystemEntity; it is built
 * for the "AREA" source.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs.SystemEntities
{
    public class AreaItem : ISystemEntity
    {
        private Area _area;

        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Area Area
        {
            get { return _area; }
            set { _area = value; }
        }

        public int Id
        {
            // Reads and writes the Area's idArea directly, so setting Id changes the wrapped Area,
            // and the Area must not be null.
            get { return _area.idArea; }
            set { _area.idArea = value; }
        }

        public AreaItem(Area area)
        {
            _area = area;
        }
    }
}
