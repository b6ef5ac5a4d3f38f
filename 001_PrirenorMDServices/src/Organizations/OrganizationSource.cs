/*
 * Loads organizations from the relational DataContext and converts each stored record into an
 * Organization entity keyed by its Guid. The full load also attaches each organization's
 * positions, which it fetches through the position services by the record's numeric Id. The single
 * load by Guid builds the entity from Guid and Name alone and does not call the position services.
 */
using System;
using System.Collections.Generic;

using PrireNor.DataServices;

using Prirenor.MD.BusinessEntities.Organizations;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Persistence.Relational;

namespace Prirenor.MD.Services.Organizations
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    internal class OrganizationSource : RelationalSourceBase<Organization>, IOrganizationSource
    {
        private IPositionServices _positionServices;

        public OrganizationSource(
            IPositionServices positionServices
        )
        {
            this._positionServices = positionServices;
        }

        protected override List<Organization> OverrideLoad()
        {
            var oldList = DataContext.Organization.GetAllOrganizations();
            var newList = new List<Organization>();

            if (oldList != null)
            {
                foreach (var oldOrg in oldList)
                {
                    var newOrg = new Organization(oldOrg.Guid, oldOrg.Name);
                    
                    // GetByOrganization throws ArgumentException for an Id of zero or less, so one
                    // such record aborts the whole load.
                    newOrg.Positions.AddRange(_positionServices.GetByOrganization(oldOrg.Id));

                    newList.Add(newOrg);
                }
            }

            return newList;
        }

        protected override Organization OverrideLoad(Guid id)
        {
            // An empty Guid is rejected up front, and an unknown Guid returns null instead of
            // throwing.
            if (id == Guid.Empty) {
                throw new ArgumentException("id");
            }

            var oldOrg = DataContext.Organization.GetObjectByGuid<PrireNor.BusinessEntities.Organization.Organization>(id);
            if (oldOrg == null) {
                return null;
            }
            var newOrg = new Organization(oldOrg.Guid, oldOrg.Name);

            return newOrg;
        }
    }

}
