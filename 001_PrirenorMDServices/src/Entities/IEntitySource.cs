/*
 * Metadata source for Entity, an IMetadataSource<Entity> with no members of its own, kept apart
 * from ICrudServices-based contracts such as IEntityContainerServices.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Entities;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Persistence.Relational;
using PrireNor.DataServices;
using System;
using System.Collections.Generic;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Entities
{
    public interface IEntitySource : IMetadataSource<Entity>
    {

    }
}
