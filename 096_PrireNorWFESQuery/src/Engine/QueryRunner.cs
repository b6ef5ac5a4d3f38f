/*
 * Executes a query produced by the query builder and returns its rows as a QueryResult, with one
 * runner for external and one for local data. ExternalQueryRunner gets a provider class for the
 * root entity from ICustomQueryDAFacade and runs it through a CustomQueryDAAdapter.
 * LocalQueryRunner uses the ODS task data provider for query forms and UtilServer's data provider
 * otherwise. Both bind the SearchQueryParam list, read the table named QueryConsts.CaseTable, flag
 * results that reach the configured row limit and handle ProviderException in the same shape.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SqlClient;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Injection.Attributes;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Implementation.Adapters;
using PrireNor.EntityManager.Implementation.Ora;
using PrireNor.EntityManager.Interfaces;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.WFES.Query.Facade.Services;
using PrireNor.WFES.Query.DA.Ods;

namespace PrireNor.WFES.Query.Engine
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ExternalQueryRunner : IQueryRunner
    {
        public ExternalQueryRunner()
        {
            _customQueryDAFacade = new CustomQueryDAFacade();
        }

        /// <summary>
        /// Static field that every constructor call replaces; RunQuery reads it.
        /// </summary>
        private static EntityManager.Implementation.Adapters.ICustomQueryDAFacade _customQueryDAFacade;

        public QueryResult RunQuery(EntityQueryParameters queryParameters, QueryBuilderServiceResult result)
        {
            string caseTable = QueryConsts.CaseTable;
            var customQueryDAClass = _customQueryDAFacade.GetProviderClass(CEntityManager.GetEntity(queryParameters.RootEntity));
            using (IProviderVirtualDA2 dataProviderVirtual = new CustomQueryDAAdapter(customQueryDAClass)) 
            {
                try
                {
                    // Clears any parameters already on the provider before this query's parameters
                    // are bound.
                    dataProviderVirtual.ClearParameters();
                    AddQueryParams(dataProviderVirtual, result.Parameters);

                    using (var ds = dataProviderVirtual.RunQuery(result.Query, caseTable))
                    {
                        var table = ds.Tables[caseTable];
                        // The table is taken out of the DataSet before the using block disposes
                        // it, so the returned table no longer belongs to that DataSet.
                        ds.Tables.Remove(table);

                        var maxRowsEntitiesQuery = QueryMaxRowsAllowedConfigUtil.GetMaxRowsEntitiesQuery(queryParameters);
                        // The flag is set when the count reaches the limit, not only when it
                        // exceeds it. With a limit of 500, exactly 500 rows sets TooMuchResults.
                        bool tooMuchResults = table.Rows.Count >= maxRowsEntitiesQuery;

                        return new QueryResult { Data = table, TooMuchResults = tooMuchResults };
                    }
                }
                catch (ProviderException sqlException)
                {
                    var oleException = sqlException.InnerException as OleDbException;
                    var sqlexception = sqlException.InnerException as SqlException;
                    // Only OLE DB and SQL Server inner exceptions supply an error code; any other
                    // inner exception gives 0.
                    int errorCode = oleException != null ? oleException.ErrorCode : sqlexception != null ? sqlexception.ErrorCode : 0;

                    // For Oracle provider classes and this one error code, the original exception
                    // is rethrown unchanged. Every other ProviderException is reported as a
                    // CWIQueryTooComplexException carrying the message, the inner exception and
                    // the query text.
                    if (customQueryDAClass is CProviderVirtualDAOracle || errorCode == -2147217871)
                    {
                        throw;
                    }

                    throw new CWIQueryTooComplexException(BaseApplicationException.ENumberError.WIQueryTooComplexError, sqlException.Message, sqlException.InnerException, result.Query);
                }
            }
        }

        private static void AddQueryParams(IProviderVirtualDA2 providerDAClass, List<SearchQueryParam> parameters)
        {
            for (int i = 0; i < parameters.Count; i++)
            {
                var searchQueryParam = parameters[i];
                // Non-null values go through the typed overload. Null values use the overload with
                // an extra true argument, still passing name, type and length.
                if (!Prirenor.UtilCommon.UtilCommons.IsNull(searchQueryParam.Value))
                {
                    providerDAClass.AddParameter(searchQueryParam.ParamName, searchQueryParam.Type, searchQueryParam.MaxLength, searchQueryParam.Value);
                }
                else
                {
                    providerDAClass.AddParameter(searchQueryParam.ParamName, searchQueryParam.Type, searchQueryParam.MaxLength, true, searchQueryParam.Value);
                }
            }
        }
    }

    internal class LocalQueryRunner : IQueryRunner
    {
        private readonly CConfiguration _configuration;

        public LocalQueryRunner(CConfiguration configuration)
        {
            _configuration = configuration;
        }

        public QueryResult RunQuery(EntityQueryParameters queryParameters, QueryBuilderServiceResult result)
        {
            var caseTable = QueryConsts.CaseTable;
            using (var dataProvider = GetDataProvider(queryParameters))
            {
                try
                {
                    AddQueryParams(dataProvider, result.Parameters);

                    using (var ds = dataProvider.RunQuery(result.Query, caseTable))
                    {
                        var table = ds.Tables[caseTable];
                        ds.Tables.Remove(table);

                        var maxRowsEntitiesQuery = QueryMaxRowsAllowedConfigUtil.GetMaxRowsEntitiesQuery(queryParameters);
                        bool tooMuchResults = table.Rows.Count >= maxRowsEntitiesQuery;

                        return new QueryResult { Data = table, TooMuchResults = tooMuchResults };
                    }
                }
                catch (ProviderException sqlException)
                {
                    var oleException = sqlException.InnerException as OleDbException;
                    var sqlexception = sqlException.InnerException as SqlException;
                    int errorCode = oleException != null ? oleException.ErrorCode : sqlexception != null ? sqlexception.ErrorCode : 0;

                    // Same error rule as the external runner, but decided on the provider's type
                    // instead of its class.
                    if (dataProvider.ProviderType == EProviderType.Oracle || errorCode == -2147217871)
                    {
                        throw;
                    }

                    throw new CWIQueryTooComplexException(BaseApplicationException.ENumberError.WIQueryTooComplexError, sqlException.Message, sqlException.InnerException, result.Query);
                }
            }
        }

        private IDataProvider GetDataProvider(EntityQueryParameters queryParameters)
        {
            IDataProvider dataProvider = null;

            //--Add Support Queries Forms ODS
            if (queryParameters.IsQueryForm)
            {
                // Query forms read from the Task ODS source built from the injected configuration;
                // all other queries use UtilServer.CreateDataProvider.
                dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Task, _configuration).GetDataProvider();
            }
            else
            {
                dataProvider = UtilServer.CreateDataProvider();
            }

            return dataProvider;
        }

        private static void AddQueryParams(IDataProvider dataProvider, List<SearchQueryParam> parameters)
        {
            for (int i = 0; i < parameters.Count; i++)
            {
                var searchQueryParam = parameters[i];
                if (!Prirenor.UtilCommon.UtilCommons.IsNull(searchQueryParam.Value))
                {
                    // Parameters declared as EDataType.None are bound by name and value only. The
                    // external runner has no such case and always passes the type.
                    if (searchQueryParam.Type == EDataType.None)
                    {
                        dataProvider.AddParameter(searchQueryParam.ParamName, searchQueryParam.Value);
                    }
                    else
                    {
                        dataProvider.AddParameter(searchQueryParam.ParamName, searchQueryParam.Type, searchQueryParam.MaxLength, searchQueryParam.Value);
                    }
                }
                else
                {
                    dataProvider.AddParameter(searchQueryParam.ParamName, searchQueryParam.Type, searchQueryParam.MaxLength, true, searchQueryParam.Value);
                }
            }
        }

    }
}
