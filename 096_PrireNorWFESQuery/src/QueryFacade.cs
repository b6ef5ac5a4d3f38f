/*
 * Entry point of the query engine: ExecuteQuery looks up an internal facade for the requested
 * query class through the factory and runs it inside a registered operation cache. WIQuery runs a
 * work item query and packs its data set, root entity id and entity parameter values into a
 * result. The factory maps each query class to its facade type, wrapping the case, new entity and
 * work item facades in a localizing decorator. QueryMaxRowsAllowedConfigUtil supplies row limits
 * from one setting that is read once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Settings;
using PrireNor.Authentication;
using PrireNor.Cache;
using PrireNor.Commons;
using PrireNor.Defs;
using PrireNor.WFES.Query.Processor;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using PrireNor.WFES.Query.Facade;
using PrireNor.WFES.Query.Facade.Services;
using PrireNor.WFES.Query.SqlParser;
using PrireNor.Resources;

namespace PrireNor.WFES.Query
{
    /// <summary>
    /// Registered with a singleton lifetime scope, so one instance and its factory are shared
    /// across callers.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class QueryFacade : IQueryFacade, IWorkItemQueryFacade
    {
        private readonly IInternalQueryFacadeFactory _facadeFactory;

        public QueryFacade(IInternalQueryFacadeFactory facadeFactory)
        {
            _facadeFactory = facadeFactory;
        }

        /// <summary>
        /// Excutes a query in the Query Engine
        /// </summary>
        /// <param name="queryClass">Query class</param>
        /// <param name="def"> The query definition to execute</param>
        /// <param name="userCredential">the user credential to execute the query</param>
        /// <param name="culture">Culture info </param>
        /// <param name="cultureIn">Workflow data culture</param>
        /// <returns>Query result</returns>
        public QueryResultsHandler ExecuteQuery(EQueryClass queryClass, IQueryDefinition def, ICredential userCredential, CultureInformation culture, CultureInformation? cultureIn = null)
        {
            try {
                // The operation cache is registered before any lookup and unregistered in finally,
                // so it is released even when no facade is found or the query throws.
                CCacheManager.RegisterOperationCache();

                IInternalQueryFacade theFacade = _facadeFactory.GetInstance(queryClass);
                if (theFacade != null)
                    return theFacade.ExecuteQuery((CCredential)userCredential, def, culture, cultureIn);

                // Reached when the factory returns null for the query class; the message names
                // that class.
                throw new Exception("[QueryEngine] -  Query Facade not found for type: " + queryClass);
            }
            catch (Exception ex) {
                throw ex;
            }
            finally {
                CCacheManager.UnregisterOperationCache();
            }
        }

        public IWorkItemQueryResult WIQuery(IWorkItemQuery query)
        {
            // Requires a CWorkItemQuery; Query() runs while the result is built, and
            // EntityParamsValues is null rather than an empty collection when EntityParams is null
            // or empty.
            CWorkItemQuery queryInt = (CWorkItemQuery)query;
            var result = new WorkItemQueryResult()
            {
                Result = queryInt.Query(),
                EntityParamsValues = (queryInt.EntityParams != null && queryInt.EntityParams.Count > 0) ? queryInt.EntityParams.Values : null,
                IdRootEntity = queryInt.IdRootEntity
            };
            return result;
        }

        public IWorkItemQuery CreateWorkItemQuery()
        {
            return new CWorkItemQuery();
        }
    }

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class QueryFacadeFactoryKeyTypeMapping : FactoryBase<EQueryClass, IInternalQueryFacade>, IInternalQueryFacadeFactory, IFactory<EQueryClass, IInternalQueryFacade> {
        public QueryFacadeFactoryKeyTypeMapping (IDependencyInjector injector) : base (injector) { }

        /// <summary>
        /// Builds a new mapping on every read; only these four query classes have bindings, and
        /// ANALYSISCASES is the one bound without the localizer decorator.
        /// </summary>
        protected override Dictionary<EQueryClass, Prirenor.Injection.Factories.Bind.TypeBinding<IInternalQueryFacade>> Types {
            get {
                return new Dictionary<EQueryClass, Prirenor.Injection.Factories.Bind.TypeBinding<IInternalQueryFacade>> {
                    { EQueryClass.CASES, Bind.To<GenericQueryDecorator<QueryLocalizerDecorator, CaseQueryFacade>>() },
                    { EQueryClass.ANALYSISCASES, Bind.To<AnalysisCasesQueryFacade>() },
                    { EQueryClass.NEWENTITIES, Bind.To<GenericQueryDecorator<QueryLocalizerDecorator, NewEntitiesQueryFacade>>() },
                    { EQueryClass.WORKITEMS, Bind.To<GenericQueryDecorator<QueryLocalizerDecorator, WorkitemsQueryFacade>>() }
                };
            }
        }

        /// <summary>
        /// Explicit interface members forward to FactoryBase, so calls made through IFactory reach
        /// the base lookup.
        /// </summary>
        IInternalQueryFacade IFactory<EQueryClass, IInternalQueryFacade>.GetInstance(EQueryClass key) {
            return base.GetInstance(key);
        }

        bool IFactory<EQueryClass, IInternalQueryFacade>.TryGetInstance(EQueryClass key, out IInternalQueryFacade instance) {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<EQueryClass, IInternalQueryFacade> IFactory<EQueryClass, IInternalQueryFacade>.GetAllInstances() {
            return base.GetAllInstances();
        }

        IInternalQueryFacade IFactory<EQueryClass, IInternalQueryFacade>.GetInstance(EQueryClass key, Func<object, object>[] assistedFields) {
            return base.GetInstance(key, assistedFields);
        }
    }

    internal class QueryMaxRowsAllowedConfigUtil
    {
        private const int DEFAULT_MAX_ROWS_ALLOWED_VALUE = 10000;

        /// <summary>
        /// Static readonly, so the setting is read once when the class is first used and later
        /// changes are not seen; without the setting the limit is 10000.
        /// </summary>
        public static readonly int QUERY_MAX_ROWS_ALLOWED =
            CSettingsFactory.Settings.GetValue("QueryMaxRowsAllowed", DEFAULT_MAX_ROWS_ALLOWED_VALUE);

        /// <summary>
        /// Returns the "Query maximun rows allowed" value depending if it is report query or not
        /// </summary>
        /// <param name="isReport">isReport</param>
        /// <returns>Returns the max rows value. 0 means unlimited </returns>
        public static int GetMaxRowsWorkItemQuery(bool isReport)
        {
            // Reports ignore the limit: true returns 0, meaning unlimited, and false returns the
            // configured cap.
            return isReport ? 0 : QUERY_MAX_ROWS_ALLOWED;
        }

        /// <summary>
        /// Retuns the "Query maximun rows allowed" depending the query parameter "MaxRowsAllowed"
        /// </summary>
        /// <param name="queryParameters">queryParameters</param>
        /// <returns>Returns the max rows value.</returns>
        public static int GetMaxRowsEntitiesQuery(EntityQueryParameters queryParameters)
        {
            // A value given on the parameters wins, including 0; only null falls back to the
            // configured cap.
            return queryParameters.MaxRowsAllowed ?? QUERY_MAX_ROWS_ALLOWED;
        }

        /// <summary>
        /// Retuns the "Query maximun rows allowed" depending the query parameter "MaxRowsAllowed"
        /// </summary>
        /// <param name="def">def</param>
        /// <returns>Returns the max rows value.</returns>
        public static int GetMaxRowsNewEntitiesQuery(QueryDefinition def)
        {
            return def.MaxRowsAllowed ?? QUERY_MAX_ROWS_ALLOWED;
        }
    }
}
