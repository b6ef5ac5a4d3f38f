/*
 * Reports a user's cost history over a date range. Prepare binds the user guid and window to a
 * query over the user's cost periods. CreateModel maps each row to a SalariesModel, averages the
 * normal and overtime costs across the rows, and returns the row count, the averages, the window
 * and the rows together in a UserCostHistoryModel.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Prirenor.DA.Defs;
using Prirenor.Settings;
using Prirenor.UtilCommon;

namespace Prirenor.DataStore.DataMartServices

{
    internal class UserCostHistory : ParameterBase, IParameterSolver
    {
        #region Constructor

        public UserCostHistory(IConfigurationService configurationService)
        {
            _configurationService = configurationService;
        }

        #endregion

        #region Pre-Data-Processing

        /// <summary>
        /// The first branch keeps periods that start after dateFrom and end before dateTo. The
        /// second branch keeps open periods with no end that start inside the window. UNION drops
        /// rows that are identical across the two branches.
        /// </summary>
        internal const string Query = @"SELECT normalCost, overtimeCost, fromDate, toDate FROM BADSUSERCOST
                                        WHERE 1=1
                                        AND guidUser = @userGuid
                                        AND fromDate > @dateFrom
                                        AND toDate < @dateTo
                                        UNION
                                        SELECT normalCost, overtimeCost, fromDate, toDate 
                                        FROM BADSUSERCOST
                                        WHERE 1=1
                                        AND guidUser = @userGuid
                                        AND fromDate > @dateFrom
                                        AND fromDate < @dateTo 
                                        AND todate IS NULL";

        protected override QuerySentence Prepare(IParameterFilters filters)
        {
            // Prepare sentence
            var sentence = new QuerySentence(Query);
            var parameters = filters.GetUserDistributionParameters();
            // Throws if the user guid text is not a valid guid.
            var userGuid = new Guid(parameters.User.Guid);

            // Date range should be to depending on selected by user
            var dateFrom = Convert.ToDateTime(parameters.TimeLapse.From, CultureInfo.InvariantCulture);
            // The extra day puts the bound at midnight after the To day, so periods ending on that
            // day pass.
            var dateTo = Convert.ToDateTime(parameters.TimeLapse.To, CultureInfo.InvariantCulture).AddDays(1);

            sentence.Params.Add(new QueryParam("@userGuid", EDataType.Guid, 36, userGuid));
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            return sentence;
        }

        #endregion

        #region Post-Data-Processing

        protected override ISimulationParameterModel CreateModel(DataTable data, IParameterFilters filters)
        {
            var parameters = filters.GetUserDistributionParameters();
            var result = new UserCostHistoryModel();
            // With no rows, CostChanges stays 0 and the other properties stay null.
            if (data.Rows.Count == 0)
            {
                return result;
            }
            // Total count of salary changes.
            var count = data.Rows.Count;

            // Collect all salary changes. ToList realises the Select once, so the DateTime.Now
            // fallbacks are taken at this point.
            var listSalaries = data.Rows.Cast<DataRow>().Select(row => new SalariesModel
            {
                Normal = (UtilCommons.IsNull(row["normalCost"])) ? 0 : Convert.ToDouble(row["normalCost"]),
                Overtime = (UtilCommons.IsNull(row["overtimeCost"])) ? 0 : Convert.ToDouble(row["overtimeCost"]),
                From = (UtilCommons.IsNull(row["fromDate"])) ? DateTime.Now.ToShortDateString() : Convert.ToDateTime(row["fromDate"]).ToShortDateString(),
                To = (UtilCommons.IsNull(row["toDate"])) ? DateTime.Now.ToShortDateString() : Convert.ToDateTime(row["toDate"]).ToShortDateString()
            }).ToList();

            // Normal cost average for the period
            var normalAverage = listSalaries.Average(salary => salary.Normal);

            // Overtime cost average for the period
            var overtimeAverage = listSalaries.Average(salary => salary.Overtime);

            // Fills our model.
            result.CostChanges = count;
            // Null costs were stored as 0 and still count in the mean, so rows with 10 and a null
            // normal cost average to 5.
            result.Average = new AverageParameter
            {
                Normal = normalAverage,
                Overtime = overtimeAverage
            };
            // Unlike the distribution solvers, no Range is set here.
            result.TimeLapse = new TimeParameters
            {
                DateFrom = parameters.TimeLapse.From,
                DateTo = parameters.TimeLapse.To
            };
            result.Salaries = listSalaries;
            return result;
        }

        #endregion
    }
}
