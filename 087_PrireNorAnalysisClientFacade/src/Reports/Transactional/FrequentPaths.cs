/*
 * Builds a frequent-paths report for one workflow. A query lists the transition log rows of cases
 * solved in the chosen date range, ordered by case and then by log entry, and ProcessPathHelper
 * groups those rows into distinct paths. BuildModel keeps the ten paths with the most cases and
 * expands each one into task and transition GUIDs. GetDetailsQuery keeps one row per case on the
 * path picked by its index. When the Cloud_LS_StorageConnectionString app setting exists, log rows
 * come from TransitionLogService and are copied into a uniquely named temporary table, and the
 * query's FROM clause is rewritten to read that table before the table is dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Prirenor.BusinessEntities.Processes;
using Prirenor.DataServices;
using Prirenor.Interfaces;
using Prirenor.Interfaces.AssignationLog;
using PrireNor.Log.Loggers.Assignation;
using PrireNor.Analysis.ClientFacade.Reports;
using PrireNor.Analysis.ClientFacade.Reports.Services;
using PrireNor.WFES.Query.DA.Ods;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Injection.Factories;
using PrireNor.Defs;
using PrireNor.Log.DA.LocalSQL;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    internal class FrequentPaths : QueryResolverBase
    {
        /// <summary>
        /// Same factory the base receives; GetData uses it to pick the database helper that matches
        /// the ODS provider's type.
        /// </summary>
        private readonly IDatabaseFacadeHelperFactory _dbHelperFactory;

        /// <summary>
        /// The FROM line must keep exactly this text, spaces included, because ReadTemporalTable
        /// finds it verbatim; if the spacing changed, the cloud path would quietly keep reading
        /// TRANSITIONLOG. The ORDER BY keeps each case's rows together and in log order, which
        /// GetDetailsQuery relies on when it keeps only the first row of each case. The DIMENSION
        /// placeholders are not replaced in this class.
        /// </summary>
        private string query =
            "    SELECT tl.idTransition, {CUSTOMIZED_COLUMNS} " +
            "    FROM TRANSITIONLOG tl  " +
            "    INNER JOIN VWBA_TRANSITION t on t.idTransition = tl.idTransition " +
            "    INNER JOIN VWBA_WFCASECL_ANALYSIS c on c.idcase = tl.idcase " +
            "    {DIMENSION_JOIN} " +
            "    {CUSTOMIZED_COLUMNS_JOIN} " +
            "    WHERE t.idWorkflow = @processId " +
            "    AND casSolutionDate >= @dateFrom " +
            "    AND casSolutionDate <= @dateTo " +
            "    {DIMENSION_CONDITION} " +
            "    ORDER BY c.idcase, tl.idTransitionLog ";
        public FrequentPaths(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager,
            IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, ICustomizedColumnService customizedColumnService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _dbHelperFactory = factory;
        }

        #region Convert Path
        /// <summary>
        /// Expands transition ids into an ordered GUID list: for each transition it adds the source
        /// task (if any), the transition, then the target task (if any). Adjacent transitions share
        /// a task, so for "12","15", where 12 goes A to B and 15 goes from B with no target, the
        /// result is A, T12, B, B, T15.
        /// </summary>
        private List<string> GetCodedPathWithTask(IEnumerable<string> transitionList)
        {
            // Built from the configuration of a provider created without arguments, not from the
            // ODS provider that GetData queries; the loop does one or more lookups per id.
            var context = DataContext.GetCustomDataContext(UtilServer.CreateDataProvider().DatabaseConfiguration);
            var result = new List<string>();
            foreach (var item in transitionList)
            {
                // Parsed with the invariant culture; a non-numeric entry, such as the empty string
                // that splitting an empty path yields, throws FormatException.
                Transition transition = context.Processes.GetTransition(Convert.ToInt32(item, System.Globalization.CultureInfo.InvariantCulture));
                if (transition.IdTaskFrom != null)
                {
                    Task before = context.Processes.GetTask(transition.IdTaskFrom.Value);
                    result.Add(before.Guid.ToString());
                }
                result.Add(transition.Guid.ToString());
                if (transition.IdTaskTo != null)
                {
                    Task after = context.Processes.GetTask(transition.IdTaskTo.Value);
                    result.Add(after.Guid.ToString());
                }
            }
            return result;
        }
        #endregion

        #region Base Class Implementation


        /// <summary>
        /// Runs the path query, on TRANSITIONLOG or on a temporary copy, and hands the rows to
        /// BuildModel.
        /// </summary>
        public override IModel GetData(IQueryParams reportParameters, ICredential credential)
        {
            // Build Query with parameters
            var cloudLogStorageConnectionString = System.Configuration.ConfigurationManager.AppSettings["Cloud_LS_StorageConnectionString"];
            // Parameters from the sentence are added to this provider before RunQuery, so each
            // branch fills it once before executing.
            IDataProvider dataProvider = UtilServer.CreateDataProvider(OdsDataProviderUtils.GetConfiguration(EOdsType.Default, CConfiguration.DefaultConfiguration));
            var dbHelper = _dbHelperFactory.GetInstance(dataProvider.ProviderType);
            DataTable data = null;

            // Only whether the setting is present matters here; its value is not read.
            if (cloudLogStorageConnectionString == null)
            {
                QuerySentence sentence = GetQuery(reportParameters, dbHelper, credential);

                // A query of just ";" means there is nothing to run: data stays null and
                // BuildModel receives null.
                if (!sentence.Query.Equals(";", StringComparison.InvariantCultureIgnoreCase))
                {
                    foreach (var param in sentence.Params)
                    {
                        dataProvider.AddParameter(param.Name, param.DataType, param.Size, param.Value);
                    }
                    data = dataProvider.RunQuery(sentence.Query, "Report").Tables["Report"];
                }
            }
            else
            {
                // The parameters must be a FilterParameter, otherwise this cast throws
                // InvalidCastException.
                FilterParameter parameter = (FilterParameter)reportParameters;
                data = RunOnTemporalTransitionLog(parameter.ReportFilters.Process.Id, nameTable =>
                   {
                       QuerySentence sentence = GetQuery(reportParameters, dbHelper, credential);

                       // Here the ";" test only decides whether parameters are added; the
                       // rewritten query runs in either case.
                       if (!sentence.Query.Equals(";", StringComparison.InvariantCultureIgnoreCase))
                       {
                           foreach (var param in sentence.Params)
                           {
                               dataProvider.AddParameter(param.Name, param.DataType, param.Size, param.Value);
                           }
                       }
                       return dataProvider.RunQuery(ReadTemporalTable(sentence.Query, nameTable), "Report").Tables["Report"];
                   });
            }
            return BuildModel(data);
        }

        /// <summary>
        /// Copies the workflow's transition log entries from the log service into a new temporary
        /// table, runs the query given its name, and drops the table again.
        /// </summary>
        private DataTable RunOnTemporalTransitionLog(int idWorkflow, Func<string, DataTable> runQuery)
        {
            // The "N" format gives 32 hex digits with no hyphens, so TEMP_TRAN_ plus the GUID is a
            // valid unquoted table name and each call gets its own table.
            var temporalTableID = Guid.NewGuid().ToString("N");
            string nameTable = String.Format("TEMP_TRAN_{0}", temporalTableID);
            List<TransitionLogInfo> transitionLogEntries = new List<TransitionLogInfo>();

            // Limits the entries fetched from the log service to transitions of this workflow.
            List<int> idTransitionList = GetIdTransitions(idWorkflow);
            transitionLogEntries.AddRange(ServiceLocator.GlobalLazyComponentForLegacyCode<TransitionLogService>.Service.GetTransitionLog(idTransitionList));

            // ChainedAction receives three steps in this order: create and fill the table, run the
            // caller's query against it, then drop it.
            return LocalSQLUtils.ChainedAction(
               () => CreateAndPopulateTemporalTableTransitionLog(nameTable, transitionLogEntries),
               () => runQuery(nameTable),
               () => DropTemporalTableTransitionLog(nameTable)
               );
        }

        private static string ReadTemporalTable(string query, string nameTable)
        {
            // Plain text replacement: if the FROM line is not found verbatim, the query comes back
            // unchanged.
            return query.Replace("    FROM TRANSITIONLOG tl  ", "    FROM " + nameTable + " tl  ");
        }

        /// <summary>
        /// Reads every transition id of the workflow on its own provider, which the using block
        /// disposes; rows with a null id are skipped, and a workflow without transitions yields an
        /// empty list.
        /// </summary>
        private List<int> GetIdTransitions(int idWorkflow)
        {
            using (var dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                var transitionIdList = new List<int>();

                var query = "SELECT idTransition FROM TRANSITION WHERE idWorkflow = @idWorkflow";

                dp.AddParameter("@idWorkflow", EDataType.Int, 0, idWorkflow);

                var dtTransitions = dp.RunQuery(query.ToString(), "TRANSITION").Tables[0];

                if (dtTransitions.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtTransitions.Rows)
                    {
                        if (dr["idTransition"] != DBNull.Value)
                        {
                            transitionIdList.Add(Convert.ToInt32(dr["idTransition"]));
                        }

                    }
                }
                return transitionIdList;
            }
        }


    /// <summary>
    /// Sends a single script: drop any table of that name, create it with one column per
    /// TransitionLogInfo value used, then insert the rows as INSERT … SELECT … UNION ALL batches of
    /// at most 200. For example, 450 entries give inserts of 200, 200 and 50 rows; with no entries
    /// only the drop and create run.
    /// </summary>
    private static void CreateAndPopulateTemporalTableTransitionLog(string tableName, List<TransitionLogInfo> transitionLog)
    {
         using (var dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
         {
          System.Text.StringBuilder statement = new System.Text.StringBuilder();

          statement.Append("if object_id('" + tableName + "') is not null begin drop table " + tableName + " end \n");
          statement.Append("create table " + tableName + " (idCase int, idTransition int, idUser int, tlEntryDate datetime, idWorkItemFrom int, idWorkItemTo int, idTransitionType tinyint) \n");

          // 1-based count of rows in the current INSERT; a value of 1 means a new INSERT starts
          // with this row.
          int pageElements = 1;
          int pageSize = 200;
          int rowset = transitionLog.Count;
          for (int itemIndex = 0; itemIndex < rowset; itemIndex++)
            {
              if (pageElements == 1)
                {
                    statement.Append("INSERT INTO " + tableName + " ");
                }

              statement.Append("SELECT ");

              // Values are written as literal text; the entry date is quoted and formatted in
              // invariant ISO 8601 form.
              statement.Append(transitionLog[itemIndex].IdCase + "," + transitionLog[itemIndex].IdTransition + "," + transitionLog[itemIndex].IdUser + ", '" +
                                   String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ss.fff}", transitionLog[itemIndex].TlEntryDate) + "'," + transitionLog[itemIndex].IdWorkItemFrom + "," + transitionLog[itemIndex].IdWorkItemTo + "," +
                                   transitionLog[itemIndex].IdTransitionType);

                // The batch continues with UNION ALL until it holds 200 rows or the last entry is
                // reached. At index 199 the count is 200, so ";" closes the batch and index 200
                // opens a new INSERT. The last entry always closes its statement.
                if (pageElements < pageSize && itemIndex < rowset - 1)
                {
                  statement.Append(" union all ");
                  pageElements++;
                }
                else
                {
                  statement.Append("; \n");
                  pageElements = 1;
                }
              
                
            }

          // All batches go to the database in this one call.
          dp.RunQuery(statement.ToString());
          
         }
    }

    private static void DropTemporalTableTransitionLog(string tableName)
    {
         using (var dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
         {
           System.Text.StringBuilder statement = new System.Text.StringBuilder();

           statement.Append("\ndrop table " + tableName + " \n");

           dp.RunQuery(statement.ToString());
         }
    }

    /// <summary>
    /// Fills the template for this workflow, using the customized columns registered under the
    /// FrequentPaths report key, and binds the process id and the date range.
    /// </summary>
    protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter filterParams = (FilterParameter)parameters;

            string execQuery = ApplyFilters((FilterParameter)parameters, query, "process", true);

            execQuery = execQuery.Replace("{CUSTOMIZED_COLUMNS}", CustomizedColumnService.GetCaseListSelectFields(true, filterParams.ReportFilters.Process.Id, "Analytics.Process.FrequentPaths"));
            execQuery = execQuery.Replace("{CUSTOMIZED_COLUMNS_JOIN}", CustomizedColumnService.GetCaseListCustomizedColumnJoins(filterParams.ReportFilters.Process.Id, CasesType.Both, true, true));

            execQuery = RemoveDuplicatedTableAliasWorkflow(execQuery);

            QuerySentence sentence = new QuerySentence(execQuery)
            {
                Params =
                {
                    new QueryParam("@processId", EDataType.Int, 4, filterParams.ReportFilters.Process.Id)
                }
            };
      
            // Assign Parameters values
            var dateFrom = Convert.ToDateTime(filterParams.ReportFilters.Time.DateFrom, System.Globalization.CultureInfo.InvariantCulture);
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));
      
            // One day is added to the end date: a DateTo at midnight of day D becomes midnight of
            // D+1, so cases solved at any time on D pass the <= test.
            var dateTo = Convert.ToDateTime(filterParams.ReportFilters.Time.DateTo, System.Globalization.CultureInfo.InvariantCulture).AddDays(1);
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));
                        
            return sentence;
        }

    /// <summary>
    /// GetAllPaths returns a Hashtable of PathInformation, one entry per distinct path, with its
    /// index, its case list and a comma-separated coded path. Paths are sorted by case count.
    /// Because Hashtable order is undefined, ties keep no set order, and fewer than ten paths give
    /// fewer rows.
    /// </summary>
    protected override IModel BuildModel(DataTable data)
        {
            var helper = new ProcessPathHelper();
            var hash = helper.GetAllPaths(data);

            var result = new PathInformationModel();
            var top10 = hash.Keys.Cast<string>()
                .Select(key => (PathInformation)hash[key])
                .OrderByDescending(information => information.CaseList.Count)
                .Take(10)
                .ToList();
            result.Rows = top10.Select(row => new FrequentPathsItemModel
            {
                PathIndex = row.PathIndex,
                Cases = row.CaseList.Count,
                CodedPath = GetCodedPathWithTask(row.CodedPath.Split(','))
            }).ToList();
            return result;
        }

        /// <summary>
        /// Reruns the report query, regroups the paths and returns the cases of the path whose
        /// PathIndex equals the detail list's ColumnIndex. It returns null when no path has that
        /// index.
        /// </summary>
        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var reportParameters = (FilterParameter) parameters;

            var pathHelper = new ProcessPathHelper();
            var sentence = GetQuery(parameters, helper, credential);
            DataTable data;
            var cloudLogStorageConnectionString = System.Configuration.ConfigurationManager.AppSettings["Cloud_LS_StorageConnectionString"];
            if (cloudLogStorageConnectionString == null)
            {
                data = GetData(sentence, "data"); // Execute query
            }
            else
            {
                data = RunOnTemporalTransitionLog(reportParameters.ReportFilters.Process.Id, nameTable =>
                   {
                       // The original parameters are copied onto the rewritten sentence because it
                       // is built from query text only.
                       var cloudSentence = new QuerySentence(ReadTemporalTable(sentence.Query, nameTable));
                       cloudSentence.Params.AddRange(sentence.Params);
                       return GetData(cloudSentence, "data");
                   });
            }

            // Calling the ProcessPathHelper
            Hashtable hashtable = pathHelper.GetAllPaths(data);
            int selectedIndex = reportParameters.ReportFilters.DetailList.ColumnIndex;

            PathInformation selectedPath = null;

            // Stops at the first path with the selected index.
            foreach (var key in hashtable.Keys)
            {
                var pathInformation = (PathInformation)hashtable[key];

                if (pathInformation.PathIndex != selectedIndex) continue;

                selectedPath = pathInformation;
                break;
            }

            if (selectedPath == null) return null;

            var delete = new List<DataRow>();
            // -1 serves as the "no case yet" marker, so the first row always starts a new case.
            int currentCaseId = -1;

            // Remove cases that have a different path, no info about the case.
            for (var index = 0; index < data.Rows.Count; index++)
            {
                var row = data.Rows[index];

                int caseId = Convert.ToInt32(row["idcase"], System.Globalization.CultureInfo.InvariantCulture);

                // Only the first row of each case is a candidate. For rows of cases 5, 5, 5, 8, 8
                // where only case 8 is on the path, rows 0 to 2 are dropped, row 3 is kept and row
                // 4 is dropped. Rows are collected first and removed afterwards so that indexes do
                // not shift during the scan.
                if (caseId != currentCaseId)
                {
                    currentCaseId = caseId;
                    if (!selectedPath.CaseList.Contains(caseId))
                        delete.Add(row);
                }
                else
                    delete.Add(row);
            }

            foreach (DataRow dataRow in delete)
            {
                data.Rows.Remove(dataRow);
            }

            // Clone copies the schema but not the rows; idTransition is removed so the detail list
            // holds only case columns, and rows are copied by column name.
            var reportData = data.Clone();
            reportData.TableName = "CASETABLE";
            reportData.Columns.Remove("idTransition");

            for (var index = 0; index < data.Rows.Count; index++)
            {
                var row = data.Rows[index];
                var newRow = reportData.NewRow();

                for (var columnIndex = 0; columnIndex < reportData.Columns.Count; columnIndex++)
                {
                    var columnName = reportData.Columns[columnIndex].ColumnName;
                    newRow[columnName] = row[columnName];
                }

                reportData.Rows.Add(newRow);
            }

            var ds = new DataSet();

            ds.Tables.Add(reportData);

            CustomizedColumnService.ConfigureResultList(ds, true, reportParameters.ReportFilters.Process.Id, EInstanceType.Case, reportParameters.ReportFilters.DetailList.ReportName, credential);

            return ds;
        }

        #endregion
    }
}
