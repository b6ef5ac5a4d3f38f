/*
 * Metadata source for Organization with no members of its own; it is the IMetadataSource
 * counterpart of IOrganizationServices.
 */
using System;
using System.Collections.Generic;
using PrireNor.DataServices;
using Prirenor.MD.BusinessEntities.Organizations;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Persistence.Relational;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Organizations
{
    public interface IOrganizationSource : IMetadataSource<Organization>
    {

    }
}
