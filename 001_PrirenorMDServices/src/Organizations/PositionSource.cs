/*
 * Loads a single Position by Guid from the relational DataContext and converts the stored position
 * into a Position carrying Guid, Name and DisplayName. It overrides only the load by Guid, not the
 * load of all positions.
 */
using System;

using PrireNor.DataServices;

using PrireNor.BusinessEntities.Organization;

using Prirenor.MD.BusinessEntities.Organizations;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Persistence.Relational;

namespace Prirenor.MD.Services.Organizations
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    internal class PositionSource : RelationalSourceBase<Position>, IPositionSource
    {
        protected override Position OverrideLoad(Guid id)
        {
            // An empty Guid throws ArgumentException, while a Guid with no stored position returns
            // null.
            if (id == Guid.Empty)
            {
                throw new ArgumentException("id");
            }

            var oldPosition = DataContext.Organization.GetObjectByGuid<PrireNor.PL.Entities.PrireNorObjects.Organizations.OrganizationPosition>(id);
            if (oldPosition == null)
            {
                return null;
            }
            var newPosition = new Position(oldPosition.Guid, oldPosition.Name, oldPosition.DisplayName);

            return newPosition;
        }
    }

}
