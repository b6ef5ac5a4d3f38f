/*
 * Loads locations from the relational data context, either the full list or one by Guid, and maps
 * each stored record into the Location business entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.MD.BusinessEntities.Organizations;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Persistence.Relational;
using Prirenor.Injection.Attributes;
using PrireNor.DataServices;

namespace Prirenor.MD.Services.Organizations
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class LocationSource : RelationalSourceBase<Location>, ILocationSource
    {
        /// <summary>
        /// Every stored location is mapped, with no filtering.
        /// </summary>
        protected override List<Location> OverrideLoad()
        {
            var oldLocations = DataContext.Organization.GetAllLocations();
            return oldLocations.Select(GetLocation).ToList();
        }

        /// <summary>
        /// Copies id, names, description and cost only; unlike areas, no deploy flag is mapped.
        /// </summary>
        private Location GetLocation(PrireNor.PL.Entities.PrireNorObjects.Organizations.Location oldLocation)
        {
            return new Location
                       {
                           Id = oldLocation.guidLocation,
                           Name = oldLocation.locName,
                           DisplayName = oldLocation.locDisplayName, 
                           Description = oldLocation.locDescription,
                           Cost = oldLocation.costLocation
                       };
        }

        protected override Location OverrideLoad(Guid id)
        {
            // An empty Guid is rejected before any lookup; an unknown Guid returns null.
            if (id == Guid.Empty)
            {
                throw new ArgumentException("id");
            }
            // Looked up through the Globalization context by Guid, while the full list comes from
            // the Organization context.
            var oldArea = DataContext.Globalization.GetObjectByGuid<PrireNor.PL.Entities.PrireNorObjects.Organizations.Location>(id);
            if (oldArea == null)
            {
                return null;
            }
            var newArea = GetLocation(oldArea);
            return newArea;
        }
    }
}
