/*
 * Adapts a Location to the IPrireNorSystemEntityInstance shape by forwarding Id and Name to its
 * idLocation and locDisplayName members, which SystemEntityInstance reads and writes through that
 * interface. One field holds the wrapped Location, and the Location property exposes that same
 * field. Replacing it therefore redirects both Id and Name to the new object.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.PersistenceEngine.Attributes;
using Vision.Defs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem.SystemEntities
{
    public class LocationItem : IPrireNorSystemEntityInstance
    {
        #region Properties

        /// <summary>
        /// Stored location item.
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        private Location _location;

        /// <summary>
        /// Gets or sets location Id.
        /// </summary>
        public int Id
        {
            // There is no null check, so reading Id before a Location is set throws
            // NullReferenceException.
            get
            {
                return _location.idLocation;
            }
            set
            {
                // The write lands on the wrapped Location's idLocation, so Location.idLocation
                // reports the new value afterwards.
                _location.idLocation = value;
            }
        }

        /// <summary>
        /// location property.
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Location Location
        {
            get
            {
                return _location;
            }
            set
            {
                _location = value;
            }
        }

        /// <summary>
        /// Gets or sets location name.
        /// </summary>
        public string Name
        {
            get
            {
                return _location.locDisplayName;
            }
            set
            {
                // The name is stored as locDisplayName, and the same null rule as for Id applies.
                _location.locDisplayName = value;
            }
        }
        #endregion

        /// <summary>
        /// Constructor for the class.
        /// </summary>
        /// <param name="location"></param>
        public LocationItem(Location location)
        {
            _location = location;
        }
    }
}
