/*
 * Metadata source for ProcessClass with no members of its own; it imports both
 * PrireNor.BusinessEntities.Processes and Prirenor.MD.BusinessEntities.Processes, distinct
 * namespaces because C# names are case-sensitive.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Processes;
using PrireNor.BusinessEntities.Processes;
using PrireNor.DataServices;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Persistence.Relational;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Processes
{
    public interface IProcessClassSource : IMetadataSource<ProcessClass>
    {

    }
}
