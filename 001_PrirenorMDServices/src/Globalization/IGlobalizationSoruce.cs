/*
 * Metadata source for the Multilanguage Globalization entity, declaring no members of its own.
 */
using PrireNor.DataServices;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Multilanguage;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;
using Prirenor.MD.Services.Persistence.Relational;
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Policies;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Globalization
{
    /// <summary>
    /// The type argument is qualified because a bare Globalization here would bind to the enclosing
    /// namespace and not to the entity type.
    /// </summary>
    public interface IGlobalizationSoruce : IMetadataSource<BusinessEntities.Multilanguage.Globalization>
    {

    }
}
