/*
 * Metadata source for Process with no members of its own, so everything an implementation must
 * provide comes from IMetadataSource<Process>.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.BusinessEntities.Processes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;
using Prirenor.MD.Services.Persistence.Relational;
using PrireNor.DataServices;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Services;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Processes
{
    public interface IProcessSource : IMetadataSource<Process>
    {

    }
}
