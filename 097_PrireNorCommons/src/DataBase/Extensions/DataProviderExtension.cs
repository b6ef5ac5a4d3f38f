/*
 * Extension methods on IDataProvider that gather several queries into one DataSet, run a query
 * filtered by a list of GUIDs through a table parameter, and read the SQL Server engine edition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Commons.DataBase.Model;

namespace PrireNor.Commons.DataBase.Extensions
{
    public static class DataProviderExtension
    {
        /// <summary>
        /// Values of ServerProperty('EngineEdition'), for comparing with the result of
        /// GetDatabaseEngineEdition.
        /// </summary>
        public const int SQLPersonalId = 1;
        public const int SQLStandarId = 2;
        public const int SQLEnterpriseId = 3;
        public const int SQLExpressId = 4;
        public const int SQLAzureId = 5;

        public static DataSet RunQueries(this IDataProvider provider, Queries queries)
        {
            DataSet result = new DataSet();

            // The callback hands the same result DataSet to each RunQuery call.
            queries.DoInQueries((table, query) => provider.RunQuery(query, table, false, result));

            return result;
        }


        public static DataTable RunQueryWithListIdsParam(this IDataProvider provider, string query, string idsParamName, List<Guid> ids)
        {
            var tableParameter = TableParameterHelper.BuildTableParameter(ids, idsParamName, provider.DatabaseConfiguration);
            query = TableParameterHelper.FormatQueryWithIdsParam(query, idsParamName);

            return provider.RunQueryWithTableParameters(query, new TableParameter[] { tableParameter });
        }

        public static int GetDatabaseEngineEdition(this IDataProvider provider)
        {
            // Other providers get -1 without a round trip to the database.
            if (provider.ProviderType != EProviderType.SqlServer)
                return -1;

            var query = @"SELECT ServerProperty('EngineEdition')";
            return Convert.ToInt32(provider.RunQueryScalar(query));
        }
    }
}
