/*
 * Wraps a loaded Location for the "LOCATION" source so the assignee rule manager can handle it as
 * an ISystemEntity.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs.SystemEntities
{
    public class LocationItem : ISystemEntity
    {
        private Location _location;

        public int Id
        {
            // Forwards to idLocation, so setting Id changes the wrapped Location, which must not
            // be null.
            get { return _location.idLocation; }
            set { _location.idLocation = value; }
        }

        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Location Location
        {
            get { return _location; }
            set { _location = value; }
        }

        public LocationItem(Location location)
        {
            _location = location;
        }
    }
}
