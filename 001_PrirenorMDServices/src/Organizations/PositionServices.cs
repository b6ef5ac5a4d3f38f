/*
 * Service for Position entities that adds a lookup of the positions belonging to one organization.
 * It reads them from the relational DataContext by the organization's numeric Id and converts each
 * into a Position carrying Guid, Name and DisplayName.
 */
using System;
using System.Collections.Generic;

using Prirenor.MD.BusinessEntities.Organizations;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog;
using PrireNor.BusinessEntities.Organization;
using PrireNor.DataServices;
using OrganizationPosition = PrireNor.PL.Entities.PrireNorObjects.Organizations.OrganizationPosition;

namespace Prirenor.MD.Services.Organizations
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    public class PositionServices : ServiceBase<Position>, IPositionServices
    {
        ICatalogServices _catalogServices;

        public PositionServices(
            ICatalogServices catalogServices
        ) : base(catalogServices)
        {
            this._catalogServices = catalogServices;
        }

        public List<Position> GetByOrganization(int idOrganization)
        {
            // Ids of zero or less throw ArgumentException. A null result from the DataContext
            // yields an empty list, so callers never receive null.
            if (idOrganization <= 0)
            {
                throw new ArgumentException("idOrganization");
            }

            var oldList = DataContext.Organization.GetPositionsByOrganizationId(idOrganization);
            var newList = new List<Position>();

            if (oldList != null)
                foreach (var oldPos in oldList)
                {
                    newList.Add(this.GetPosition(oldPos));
                }

            return newList;
        }

        private Position GetPosition(OrganizationPosition oldPosition)
        {
            var newPos = new Position(oldPosition.Guid, oldPosition.Name, oldPosition.DisplayName);

            return newPos;
        }
    }
}
