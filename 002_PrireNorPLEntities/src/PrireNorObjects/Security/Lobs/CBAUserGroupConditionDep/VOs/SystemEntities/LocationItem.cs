/*
 * Adapts a loaded Location to ISystemEntity so the user group condition manager can wrap it. Id
 * reads and writes the Location's idLocation directly instead of keeping a copy.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Security.Lobs.CBAUserGroupConditionDep.VOs.SystemEntities
{
    /// <summary>
    /// LocationItem
    /// </summary>
    public class LocationItem : ISystemEntity
    {
        /// <summary>
        /// Set by the constructor; if it is null, reading or writing Id throws a
        /// NullReferenceException.
        /// </summary>
        private Location _location;
        /// <summary>
        /// Gets or sets the value of Location
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Location Location
        {
            get { return _location; }
            set { _location = value; }
        }

        /// <summary>
        /// LocationId
        /// </summary>
        public int Id
        {
            // Writing Id changes idLocation on the Location object itself, so anyone holding the
            // same reference sees the change.
            get { return _location.idLocation; }
            set { _location.idLocation = value; }
        }

        /// <summary>
        /// LocationItem
        /// </summary>
        /// <param name="location">location</param>
        public LocationItem(Location location)
        {
            _location = location;
        }
    }
}
