/*
 * Services contract for PrirenorSystem with no members of its own; ISystemSource in the same
 * namespace exposes the same entity through IMetadataSource instead of ICrudServices.
 */
using System;
using System.Collections.Generic;
using PrireNor.BusinessEntities.Systems;
using PrireNor.DataServices;
using Prirenor.MD.BusinessEntities.Systems;
using Prirenor.MD.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Persistence.Relational;
using Prirenor.MD.BusinessEntities.Common;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Systems
{
    public interface ISystemServices : ICrudServices<PrirenorSystem>
    {

    }
}
