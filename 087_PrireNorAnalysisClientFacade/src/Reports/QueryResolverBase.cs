/*
 * Shared base for report query resolvers. A subclass builds the SQL in GetQuery and turns the
 * result table into a model in BuildModel. GetData opens the default ODS data provider, picks a
 * database helper for its provider type, binds the query parameters, runs the query and hands the
 * table to BuildModel. GetDetails does the same setup for an optional detail query. Protected
 * helpers build authorization and dimension filters, strip duplicate joins from query text, run
 * parameterized queries with Oracle session sorting adjusted, and collect distinct ids into
 * table-valued parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using Prirenor.Injection;
using Prirenor.Injection.Factories;
using Prirenor.Injection.ServiceLocator;
using PrireNor.WFES.Query.DA.Ods;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Query resolver base
    /// </summary>
    internal abstract class QueryResolverBase : IQueryResolver
    {
        private readonly ILocalizationManager _manager;
        private readonly IAuthorizationManager _authManager;
        private readonly IDatabaseFacadeHelperFactory _dbHelperFactory;
        private readonly IFilterDimensionManager _dimensionSolver;
        private readonly IDetailListFactory _detailListFactory;
        private readonly ICustomizedColumnService _customizedColumnService;
        private readonly Prirenor.MD.Services.Metadata.IMetadataRelationalFacade _metadataRelationalFacade;
        #region Properties

        protected ILocalizationManager LocalizationManager => _manager;
        protected IDatabaseFacadeHelperFactory DBHelperFactory => _dbHelperFactory;
        protected IFilterDimensionManager DimensionSolver => _dimensionSolver;
        public IAuthorizationManager AuthManager => _authManager;
        public IDetailListFactory DetailListFactory => _detailListFactory;

        protected ICustomizedColumnService CustomizedColumnService => _customizedColumnService;

        /// <summary>
        /// Subclasses return the query text and its parameters. A query of just ";" tells GetData
        /// to skip the database.
        /// </summary>
        protected abstract QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential);
        /// <summary>
        /// Receives null when GetData skipped the query, so implementations must accept a null
        /// table.
        /// </summary>
        protected abstract IModel BuildModel(DataTable data);
        /// <summary>
        /// Reports without a detail list (trends, histograms) keep this: they have no detail rows.
        /// </summary>
        protected virtual DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            return null;
        }
        #endregion

        public QueryResolverBase(IDatabaseFacadeHelperFactory factory,
           ILocalizationManager manager, IAuthorizationManager authManager,
            IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, ICustomizedColumnService customizedColumnService)
        {
            _manager = manager;
            _authManager = authManager;
            _dbHelperFactory = factory;
            _dimensionSolver = dimensionSolver;
            _detailListFactory = detailListFactory;
            _customizedColumnService = customizedColumnService;
        }
        #region Public methods

        /// <summary>
        /// Turns every requested dimension into a filter on alias "c", column idCreatorUser. With
        /// null filters or no dimensions the list stays empty, but the query still goes through the
        /// solver and its placeholders are still stripped. Without a report type the filters are
        /// those of processes; without the flag closed values are left out.
        /// </summary>
        public string ApplyFilters(FilterParameter filters, string query, string reportType = "process", bool includeClosedValues = false)
        {
         
               var dimensionParams = new List<FilterMD>();
               if (filters != null && filters.ReportFilters != null && filters.ReportFilters.Dimension != null)
               {
                   foreach (var dimension in filters.ReportFilters.Dimension)
                   {
                       var filter = new FilterMD("c", "idCreatorUser", includeClosedValues, dimension);
                       dimensionParams.Add(filter);
                   }
               }

               // The placeholders are removed after the solver runs. Any {DIMENSION_CONDITION} or
               // {DIMENSION_JOIN} the solver left unreplaced therefore disappears from the SQL
               // instead of reaching the database.
               return _dimensionSolver.ApplyFilters(query, reportType, dimensionParams)
                   .Replace("{DIMENSION_CONDITION}", string.Empty)
                   .Replace("{DIMENSION_JOIN}", string.Empty);
          }

        public DataSet GetDetails(IQueryParams reportParameters, ICredential credential)
        {
            // The provider is created only to learn its provider type, which selects the database
            // helper; the provider itself is not passed to GetDetailsQuery.
            var dataProvider = UtilServer.CreateDataProvider(OdsDataProviderUtils.GetConfiguration(EOdsType.Default, CConfiguration.DefaultConfiguration));
            var helper = _dbHelperFactory.GetInstance(dataProvider.ProviderType);
            return GetDetailsQuery(reportParameters, helper, credential);
        }

        public virtual IModel GetData(IQueryParams reportParameters, ICredential credential)
        {
            // A new provider is created on each call, and this same instance receives the
            // parameters and runs the query.
            var dataProvider = UtilServer.CreateDataProvider(OdsDataProviderUtils.GetConfiguration(EOdsType.Default, CConfiguration.DefaultConfiguration));
            var helper = _dbHelperFactory.GetInstance(dataProvider.ProviderType);

            var query = GetQuery(reportParameters, helper, credential);

            DataTable result = null;

            // Comparing with ";" lets GetQuery signal that there is nothing to run. In that case
            // result stays null and BuildModel receives null.
            if (!query.Query.Equals(";", StringComparison.InvariantCultureIgnoreCase))
            {
                foreach (var param in query.Params)
                {
                    dataProvider.AddParameter(param.Name, param.DataType, param.Size, param.Value);
                }

                // Results are loaded under the table name Report and read back by that same name.
                result = dataProvider.RunQuery(query.Query, "Report").Tables["Report"];
            }
            return BuildModel(result);
        }
        #endregion

        #region Privates methods
        /// <summary>
        /// Looks up the DisplayName resource for a process class Guid, passing defaultValue to the
        /// catalog as the fallback.
        /// </summary>
        protected string GetLocalizedResourceFromWfClassIdCatalog(Guid guidWfClass, string defaultValue)
        {
            return LocalizationManager.GetResourceCatalog(guidWfClass, "DisplayName", defaultValue);
        }

        /// <summary>
        /// Deletes every occurrence of the workitem join text, including the first, matched
        /// case-insensitively. The IndexOf check only skips the regex when the text is absent.
        /// </summary>
        protected string RemoveDuplicatedTableAlias(string detailQuery)
        {
            if (detailQuery.IndexOf("INNER JOIN WORKITEM wi ON wi.idCase = c.idCase", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
            {
                detailQuery = Regex.Replace(detailQuery, "INNER JOIN WORKITEM wi ON wi.idCase = c.idCase", string.Empty, RegexOptions.IgnoreCase);
            }
            return detailQuery;
        }

        /// <summary>
        /// Keeps the first workitem join and removes later copies. With J standing for the join
        /// text, "A J B J C" finds rc at the first J. The tail " B J C" becomes " B  C", the query
        /// is cut just after the first J, and the tail is appended, giving "A J B  C". A query with
        /// zero or one join is returned unchanged.
        /// </summary>
        protected string RemoveDuplicatedTableAliasWorkitem(string detailQuery)
        {
            string detailQueryTemp;
            var rc = detailQuery.IndexOf("INNER JOIN WORKITEM wi ON wi.idCase = c.idCase", StringComparison.CurrentCultureIgnoreCase);

            if (rc != -1)
            {
                detailQueryTemp = detailQuery.Substring((rc + "INNER JOIN WORKITEM wi ON wi.idCase = c.idCase".Length));
                if (detailQueryTemp.IndexOf("INNER JOIN WORKITEM wi ON wi.idCase = c.idCase", 0, StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    detailQueryTemp = detailQueryTemp.Replace("INNER JOIN WORKITEM wi ON wi.idCase = c.idCase", "");
                    detailQuery = detailQuery.Remove((rc + "INNER JOIN WORKITEM wi ON wi.idCase = c.idCase".Length));
                    detailQuery += detailQueryTemp;
                }
            }
            return detailQuery;
        }

        protected string RemoveDuplicatedTableAliasWorkflow(string detailQuery)
        {
            // Runs of spaces are collapsed first so the single-spaced join text can be found; for
            // example "INNER JOIN  WORKFLOW" becomes "INNER JOIN WORKFLOW". The method returns
            // whatever QueryChecker.ValidateQuery gives for that join.
            detailQuery = RemoveExtraSpacesFromQuery(detailQuery);
            var query = new QueryChecker(detailQuery);
            detailQuery = query.ValidateQuery("INNER JOIN WORKFLOW w ON w.idworkflow = c.idworkflow");
            return detailQuery;
        }

        protected string RemoveExtraSpacesFromQuery(string query)
        {
            // Only spaces are collapsed; tabs and newlines stay. For example, "a   b" becomes "a
            // b".
            var opt = RegexOptions.None;
            var regex = new Regex("[ ]{2,}", opt);
            query = regex.Replace(query, " ");
            return query;
        }


        /// <summary>
        /// Runs a parameterized query on a fresh default ODS provider and returns the named table.
        /// On Oracle the session sort is set to BINARY_CI for the run. The finally block sets it
        /// back to BINARY, so the session is reset even when the query throws.
        /// </summary>
        protected DataTable GetData(QuerySentence sentence, string tableName)
        {
            var dp = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Default, CConfiguration.DefaultConfiguration);

            try
            {
                if (dp.ProviderType == EProviderType.Oracle)
                {
                    dp.RunQueryScalar("ALTER SESSION SET NLS_SORT=BINARY_CI");
                }

                foreach (var item in sentence.Params)
                {
                    var parameter = GetDatabaseParam(item);
                    // Table-valued parameters also need the database type name.
                    if (item.DataType == EDataType.Table)
                    {
                        parameter.TypeName = item.TypeName;
                    }

                    dp.AddParameter(parameter);
                }

                return dp.RunQuery(sentence.Query, tableName).Tables[tableName];
            }
            finally
            {
                if (dp.ProviderType == EProviderType.Oracle)
                {
                    dp.RunQueryScalar("ALTER SESSION SET NLS_SORT=BINARY");
                }
            }
        }

        /// <summary>
        /// The parameter class follows the default configuration's provider type: Oracle gets
        /// COracleParameter, and any other provider gets CSqlParameter.
        /// </summary>
        private static IParameter GetDatabaseParam(QueryParam parameter)
        {
            return CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle ?
                       (IParameter)new COracleParameter(parameter.Name, parameter.DataType, parameter.Size, parameter.Value) :
                       new CSqlParameter(parameter.Name, parameter.DataType, parameter.Size, parameter.Value);
        }

        /// <summary>
        /// Uses local time. For example, 30 gives half an hour from now, and a negative count gives
        /// a past time.
        /// </summary>
        protected DateTime GetAtRiskDate(int minutesToAdd)
        {
            return DateTime.Now.AddMinutes(minutesToAdd);
        }

        /// <summary>
        /// Limits results to the processes the credential may see. With allowed ids [3, 7] this
        /// gives " AND wfc.idWfClass in (3, 7) ". An empty list gives a condition that matches no
        /// row.
        /// </summary>
        protected string GetWorkflowsClause(ICredential credential)
        {
            return GetWorkflowsClause(credential, "wfc");
        }

        /// <summary>
        /// Returns the manager's allowed process ids unchanged; GetWorkflowsClause builds its SQL
        /// from the same manager call.
        /// </summary>
        protected List<int> GetAuthorizedWorkflows(ICredential credential)
        {
            return AuthManager.GetAllowedProcess(credential);

        }

        /// <summary>
        /// The leading and trailing spaces let the clause be appended directly after another
        /// condition. With alias "w" and ids [4] the result is " AND w.idWfClass in (4) ". With no
        /// ids, " AND 1 = 0 " keeps the SQL valid while matching nothing, where an empty "in ()"
        /// list would not be valid SQL.
        /// </summary>
        protected string GetWorkflowsClause(ICredential credential, string tableAlias)
        {
            var allowedProcess = AuthManager.GetAllowedProcess(credential);
            if (allowedProcess.Count == 0)
            {
                return " AND 1 = 0 ";
            }

            return string.Format(" AND {0}.idWfClass in ({1}) ", tableAlias, string.Join(", ", allowedProcess));
        }
        /// <summary>
        /// Builds a one-column table of distinct idCase values for use as a table-valued parameter,
        /// with the column named by TableParameter. The primary key makes Rows.Contains a key
        /// lookup. For example, idCase values 5, 5, 9 give two rows, 5 and 9, in first-seen order.
        /// The input table must have an idCase column.
        /// </summary>
        protected DataTable GetCaseIDList(DataTable dtCases)
        {
            DataColumn idCaseColumn = dtCases.Columns["idCase"];
            DataTable dtSource = new DataTable();
            string columnName = TableParameter.GetTableValuedIntegerIDColumn();
            dtSource.Columns.Add(columnName);
            dtSource.PrimaryKey = new DataColumn[] { dtSource.Columns[columnName] };

            // Rows are loaded between BeginLoadData and EndLoadData. Duplicates are filtered by
            // the Contains check before each add.
            dtSource.BeginLoadData();
            foreach (DataRow dr in dtCases.Rows)
            {
                object obj = dr[idCaseColumn];
                if (!dtSource.Rows.Contains(obj))
                {
                    DataRow dr1 = dtSource.NewRow();

                    dr1[columnName] = obj;
                    dtSource.Rows.Add(dr1);
                }

            }
            dtSource.EndLoadData();

            return dtSource;
        }

        /// <summary>
        /// Works like GetCaseIDList but over the idWorkItem column; for example, ids 12, 15, 12
        /// give rows 12 and 15.
        /// </summary>
        protected DataTable GetWorkItemIDList(DataTable dtCases)
        {
            DataColumn idWorkItemColumn = dtCases.Columns["idWorkItem"];
            DataTable dtSource = new DataTable();
            string columnName = TableParameter.GetTableValuedIntegerIDColumn();
            dtSource.Columns.Add(columnName);
            dtSource.PrimaryKey = new DataColumn[] { dtSource.Columns[columnName] };
            dtSource.BeginLoadData();
            foreach (DataRow dr in dtCases.Rows)
            {
                object obj = dr[idWorkItemColumn];
                if (!dtSource.Rows.Contains(obj))
                {
                    DataRow dr1 = dtSource.NewRow();

                    dr1[columnName] = obj;
                    dtSource.Rows.Add(dr1);
                }
            }
            dtSource.EndLoadData();

            return dtSource;
        }

        #endregion

    }

    /// <summary>
    /// Exposes IQueryResolverManager through the GlobalLazyComponentForLegacyCode base; the class
    /// adds no members of its own.
    /// </summary>
    public class QueryResolverServiceLocator : GlobalLazyComponentForLegacyCode<IQueryResolverManager>
    {
    }
}
