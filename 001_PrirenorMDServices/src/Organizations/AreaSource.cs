/*
 * Loads areas from the relational data context and maps each stored area record into the Area
 * business entity, either all at once or one by Guid.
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
    internal class AreaSource : RelationalSourceBase<Area>, IAreaSource
    {
        protected override List<Area> OverrideLoad()
        {
            var oldAreas = DataContext.Organization.GetAllAreas();
            return oldAreas.Select(GetArea).ToList();
        }

        protected override Area OverrideLoad(Guid id)
        {
            // An empty Guid is rejected with ArgumentException before any data access.
            if (id == Guid.Empty)
            {
                throw new ArgumentException("id");
            }
            var oldArea = DataContext.Globalization.GetObjectByGuid<PrireNor.PL.Entities.PrireNorObjects.Organizations.Area>(id);
            // An unknown Guid yields null rather than an exception.
            if (oldArea == null)
            {
                return null;
            }
            var newArea = GetArea(oldArea);
            return newArea;
        }

        /// <summary>
        /// Copies id, names, cost, description and deploy flag field by field; any other field of
        /// the stored record is not carried over.
        /// </summary>
        private Area GetArea(PrireNor.PL.Entities.PrireNorObjects.Organizations.Area area)
        {
            var newArea = new Area();
            newArea.Id = area.guidArea;
            newArea.Name = area.areaName;
            newArea.DisplayName = area.areaDisplayName;
            newArea.Cost = area.costArea;
            newArea.Description = area.areaDescription;
            newArea.Deploy = area.dplyArea;
            return newArea;
        }
    }
}
