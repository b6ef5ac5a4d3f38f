/*
 * Wraps another query facade so its queries are localized. It picks a localization analyzer by the
 * definition's exact runtime type and builds a GUID-based localization builder over the resource
 * catalog. For non-case queries it also builds an entity resolver rooted at the definition's root
 * entity, then hands everything to the query localizer, which is given the wrapped facade to run
 * the query. SetService must supply that wrapped facade before ExecuteQuery is called, since both
 * branches use it.
 */
using Prirenor.Injection.Attributes;
using PrireNor.Authentication;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.EntityManager;
using PrireNor.WFES.Query.Engine;
using PrireNor.WFES.Query.Facade.Localization;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using System;
using System.Collections.Generic;
using CCredential = PrireNor.Authentication.CCredential;

using PrireNor.WFES.Query.Facade.Localization;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.EntityManager;
using PrireNor.Globalization;
using PrireNor.Web.Interfaces.QueryEngine.Model;

namespace PrireNor.WFES.Query.Facade
{
    internal class QueryLocalizerDecorator : IQueryDecorator
    {
        private readonly IQueryLocalizer _queryLocalizer;
        private readonly IResourceCatalog _resourceCatalog;
        private readonly IEntityDestinationResolverFactory _destinationResolverFactory;
        private IInternalQueryFacade _queryService;

        /// <summary>
        /// Lookup is by exact type through GetType, so a subclass of one of these three definitions
        /// has no entry and is rejected by GetLocalizationAnalyzer.
        /// </summary>
        private static readonly IDictionary<Type, ILocalizationAnalyzer> Analizers = new Dictionary<Type, ILocalizationAnalyzer>
        {
            {typeof(BasicQueryDefinition), new BasicQueryLocalizer()},
            {typeof(EntityQueryDefinition), new EntityQueryLocalizer()},
            {typeof(CaseQueryDefinition), new CaseQueryLocalizer()},
        };

        public QueryLocalizerDecorator(
            IEntityDestinationResolverFactory destinationResolverFactory,
            IQueryLocalizer queryLocalizer,
            IResourceCatalog resourceCatalog)
        {
            _destinationResolverFactory = destinationResolverFactory;
            _queryLocalizer = queryLocalizer;
            _resourceCatalog = resourceCatalog;
        }

        public QueryResultsHandler ExecuteQuery(CCredential credential, IQueryDefinition def, CultureInformation culture, CultureInformation? cultureIn = null)
        {
            if (DoLocalization())
            {
                var analyzer = GetLocalizationAnalyzer(def);
                var builder = GetLocalizationBuilder();
                IEntityResolver entityResolver = null;
                // Case queries are localized without an entity resolver; null is passed to the
                // localizer for them.
                if (!(def is CaseQueryDefinition))
                {
                    // The resolver is built from the entity found for the analyzer's root entity
                    // id and honours the definition's OnlyInstancesFoundInExtSource flag.
                    entityResolver = BuildEntityResolver(analyzer.GetRootEntity(def), def.Configuration.OnlyInstancesFoundInExtSource);
                }

                return _queryLocalizer.LocalizeQuery(_queryService, credential, def, culture, analyzer, entityResolver, builder, cultureIn);
            }

            // This path forwards only the credential, definition and culture to the wrapped
            // facade; cultureIn is not passed on.
            return _queryService.ExecuteQuery(credential, def, culture);
        }

        private ILocalizationBuilder GetLocalizationBuilder()
        {
            return new GuidLocalizationBuilder(_resourceCatalog);
        }

        public void SetService(IInternalQueryFacade service)
        {
            this._queryService = service;
        }

        private bool DoLocalization()
        {
            return true;
        }

        private IEntityResolver BuildEntityResolver(int idEntity, bool onlyInstancesFoundInExtSource)
        {
            return new EntityResolver(CEntityManager.GetEntity(idEntity), _destinationResolverFactory, false, 
                onlyInstancesFoundInExtSource);
        }

        private static ILocalizationAnalyzer GetLocalizationAnalyzer(IQueryDefinition def)
        {
            ILocalizationAnalyzer analyzer;
            // An unknown definition type fails with a plain Exception naming the type rather than
            // falling back to the unlocalized path.
            if (!Analizers.TryGetValue(def.GetType(), out analyzer))
            {
                throw new Exception("[QueryEngine] Localization unsupported right now for type: " + def.GetType());
            }

            return analyzer;
        }
    }
}
