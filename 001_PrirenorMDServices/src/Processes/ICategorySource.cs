/*
 * Metadata source for Category with no members of its own; it is the IMetadataSource counterpart
 * of ICategoyServices in this namespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.MD.BusinessEntities.Processes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Persistence.Relational;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Processes
{
    public interface ICategorySource : IMetadataSource<Category>
    {

    }
}
