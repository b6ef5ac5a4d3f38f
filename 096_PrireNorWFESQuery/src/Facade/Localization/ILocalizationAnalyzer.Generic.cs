/*
 * Declares the typed form of the localization analyzer for one query definition type, which
 * returns the localized parameters of a definition and its root entity id.
 */
using PrireNor.WFES.Query.Engine;
using PrireNor.Web.Interfaces.QueryEngine;
using System.Collections.Generic;

namespace PrireNor.WFES.Query.Facade.Localization
{
    internal interface ILocalizationAnalyzer<T> : ILocalizationAnalyzer where T : IQueryDefinition
    {
        List<LocalizedParam> AnalizeQueryDefinition(T definition, IEntityResolver entityResolver, ILocalizationBuilder builder);

        int GetRootEntity(T definition);
    }
}
