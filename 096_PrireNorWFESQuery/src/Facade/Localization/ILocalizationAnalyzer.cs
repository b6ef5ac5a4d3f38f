/*
 * Analyzes a query definition into localized parameters using the resolver and builder, and
 * returns the definition's root entity as an int.
 */
using PrireNor.WFES.Query.Engine;
using PrireNor.Web.Interfaces.QueryEngine;
using System.Collections.Generic;

namespace PrireNor.WFES.Query.Facade.Localization
{
    internal interface ILocalizationAnalyzer
    {
        List<LocalizedParam> AnalizeQueryDefinition(IQueryDefinition definition, IEntityResolver entityResolver, ILocalizationBuilder builder);

        int GetRootEntity(IQueryDefinition definition);
    }
}
