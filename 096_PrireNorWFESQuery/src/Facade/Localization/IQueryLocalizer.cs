/*
 * Localizes a query definition, taking the query facade, credential, cultures, analyzer, resolver
 * and localization builder, and returns a QueryResultsHandler. A second method localizes a
 * parameter's display attribute when its XPath ends in a parameter entity.
 */
using PrireNor.Authentication;
using PrireNor.WFES.Query.Engine;
using PrireNor.WFES.Query.Facade.Localization;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Result;

namespace PrireNor.WFES.Query.Facade.Localization
{
  internal interface IQueryLocalizer
    {
        QueryResultsHandler LocalizeQuery(IInternalQueryFacade queryFacade, CCredential credential, IQueryDefinition definition, CultureInformation culture, ILocalizationAnalyzer analizer, IEntityResolver resolver, ILocalizationBuilder builder, CultureInformation? cultureIn = null);
        void LocalizeDisplayAttribWhenXPathEndsInParameterEntity(LocalizedParam localizedParam);
    }
}
