/*
 * Metadata source for Rule with no members of its own; the file-level alias binds Rule to
 * Prirenor.MD.BusinessEntities.Rules.Rule ahead of types brought in by the using directives.
 */
using System;
using System.Collections.Generic;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;
using PrireNor.DataServices;
using PrireNor.BusinessEntities.Rules;
using Prirenor.MD.Services.Persistence.Relational;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Policies;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Rule = Prirenor.MD.BusinessEntities.Rules.Rule;

namespace Prirenor.MD.Services.Rules
{
    public interface IRuleSource : IMetadataSource<Rule>
    {

    }
}
