using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Prirenor.DA.Defs;
using Prirenor.Settings;

namespace Prirenor.DataStore.DataMartServices
{
    /// <summary>
    /// Gives, for one source task, the share of recorded transitions that led to each target task
    /// within the chosen period.
    /// </summary>
    internal class SequenceFlowProbabilityTask : ParameterBase, IParameterSolver
    {
        #region Constructor

        public SequenceFlowProbabilityTask(IConfigurationService configurationService)
        {
            _configurationService = configurationService;
        }

        #endregion

        #region Private variables

        /// <summary>
        /// Work items are taken from both the open and closed tables, so transitions from finished
        /// cases are counted too. The filter on TFROM turns the first outer join into an inner one.
        /// </summary>
        internal const string Query = @"SELECT 
                                            TTO.guidTask AS taskTo,
	                                        TH.entryDate
                                        FROM BADSTRANSITIONHISTORY TH
                                        LEFT OUTER JOIN (SELECT guidWorkitem, idTask FROM WORKITEM
                                                        UNION ALL
                                                        SELECT guidWorkitem, idTask FROM WORKITEMCL) ALLWIFROM ON TH.guidWorkitemFrom = ALLWIFROM.guidWorkitem
                                        LEFT OUTER JOIN (SELECT guidWorkitem, idTask FROM WORKITEM 
                                                        UNION ALL 
                                                        SELECT guidWorkitem, idTask FROM WORKITEMCL) ALLWITO ON TH.guidWorkitemTo = ALLWITO.guidWorkitem                                        
                                        LEFT OUTER JOIN TASK TFROM ON ALLWIFROM.idTask = TFROM.idTask
                                        LEFT OUTER JOIN TASK TTO ON ALLWITO.idTask = TTO.idTask
                                        WHERE 1=1
                                        AND TFROM.guidTask = @taskGuid
                                        AND TH.entryDate > @dateFrom
                                        AND TH.entryDate < @dateTo ";

        #endregion

        #region Pre-Data-Processing

        protected override QuerySentence Prepare(IParameterFilters filters)
        {
            // Prepare sentence
            var sentence = new QuerySentence(Query);
            var parameters = filters.GetUserDistributionParameters();
            var taskGuid = new Guid(parameters.Task.Guid);

            // Date range should be to depending on selected by user
            var dateFrom = Convert.ToDateTime(parameters.TimeLapse.From, CultureInfo.InvariantCulture);
            var dateTo = Convert.ToDateTime(parameters.TimeLapse.To, CultureInfo.InvariantCulture).AddDays(1);

            sentence.Params.Add(new QueryParam("@taskGuid", EDataType.Guid, 36, taskGuid));
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            return sentence;
        }

        #endregion

        #region Post-Data-Processing

        protected override ISimulationParameterModel CreateModel(DataTable data, IParameterFilters filters)
        {
            var parameters = filters.GetUserDistributionParameters();
            var result = new SequenceFlowProbabilityModel();

            // With no transitions, an empty model is returned with no Task or time parameters set.
            if (data.Rows.Count == 0)
            {
                return result;
            }

            // Total rows is the denominator for the overall data set that is returned. 
            // This will be used to calculate the percentage of each possible workflow selected.
            // For example:
            // If the where statement returns 20 rows, and 12 of the rows have taskto as 'Task A' while 
            // 8 of the rows have taskto as 'Task B', then the denominator will be 20 and will be used to calculate
            // the percentages for each taskTo. 
            var totalRows = data.Rows.Count;

            // Calculate the probabilities for each taskTo
            var probabilities = (from row in data.Rows.Cast<DataRow>()
                                 group row by row["taskTo"].ToString()
                into rows
                                 select new ProbabilityModel
                                 {
                                     // Rows whose target could not be resolved have a DBNull
                                     // taskTo, which becomes an empty string key and forms its own
                                     // group.
                                     TaskTo = rows.Key, // Task To
                                     Count = rows.Count(),  //Task To count (for sanity check)
                                     Probability =
                                         (double)rows.Count() / totalRows * 100// Calculates probability to take this path
                                 }).ToList();
            // Fills our model.
            result.Task = parameters.Task.Guid;
            // No Range is set here, unlike the duration solvers.
            result.Time = new TimeParameters
            {
                DateFrom = parameters.TimeLapse.From,
                DateTo = parameters.TimeLapse.To,
            };
            result.Probability = new List<ProbabilityModel>(probabilities);
            return result;
        }

        #endregion
    }
}
