using System.Collections;
using System.Data;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon;

namespace PrireNor.WFES.Query.DA
{
    /// <summary>
    /// Static class that holds some useful methods for SQLAnalizaDA class operations
    /// </summary>
    internal class Utils
    {
        /// <summary>
        /// Add query parameters for each SQL Parameter
        /// </summary>
        /// <param name="sQuery">Query</param>
        /// <param name="dataProvider">database provider</param>
        /// <param name="m_arrSQLParam">Parameters collection to add</param>
        public static void AddQueryParams(string sQuery, IDataProvider dataProvider, List<SQLQueryParam> m_arrSQLParam)
        {
            // Regular expression to retrieve the positions found where parameter values are used inside queries
            Regex regex = new Regex("@QP[0-9]+");
            // Collects each distinct @QPn name used in the query, so a parameter referenced
            // several times is bound once.
            ArrayList arrParamUsed = new ArrayList();
            foreach (Match match in regex.Matches(sQuery))
            {
                if (!arrParamUsed.Contains(match.Value))
                {
                    arrParamUsed.Add(match.Value);
                }
            }

            // Anyway, add all params defined, because we search parameters by their name.
            for (int i = 0; i < m_arrSQLParam.Count; i++)
            {
                // Only add parameters in the Query, for prevent errors searching parameters by its name
                var param = m_arrSQLParam[i];

                // The index in the list is the number in the name: element i is always bound as
                // @QPi.
                if (!arrParamUsed.Contains("@QP" + i))
                    continue;

                if (!UtilCommons.IsNull(param.oValue))
                {
                    var databaseParam = GetDatabaseParam(i, param);
                    // Table-valued parameters need the database type name set before binding.
                    if (param.eDataType == EDataType.Table)
                    {
                        databaseParam.TypeName = param.typeName;
                        var valuesTable = (DataTable) databaseParam.Value;
                        if (valuesTable.Columns.Contains("idValue"))
                        {
                            // When the table has an idValue column it is reduced to that one
                            // column with duplicates removed (ToTable with distinct true).
                            databaseParam.Value = valuesTable.DefaultView.ToTable(true, "idValue");
                        }
                    }
                    dataProvider.AddParameter(databaseParam);
                }
                else
                {
                    dataProvider.AddParameter("@QP" + i, param.eDataType, param.iMaxLength, true, param.oValue);
                }
            }
        }

        /// <summary>
        /// Instantiates the correct IParameter depedning on the database
        /// </summary>
        /// <param name="iParamIdx">Parameter index</param>
        /// <param name="param">original param from query</param>
        /// <returns>an IDatabaseParameter instance responding the <see cref="IParameter"/></returns>
        private static IParameter GetDatabaseParam(int iParamIdx, SQLQueryParam param)
        {
            if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
                return new COracleParameter("@QP" + iParamIdx, param.eDataType, param.iMaxLength, param.oValue);

            return new CSqlParameter("@QP" + iParamIdx, param.eDataType, param.iMaxLength, param.oValue);
        }
    }
}
