/*
 * Appends to BADSCLOSEDCASEACTIVITIES the activity history of cases that are closed but not yet in
 * BADSCLOSEDCASES. ExtractData asks the injected helper for the hours in a working day on the
 * source connection. It writes that number into the script's {WORKINGHOURS} placeholder and runs
 * the finished script on the target connection. Dates become integer keys of the form year*1000000
 * + month*10000 + day*100, so 2000-01-01 becomes 2000010100.
 */
using Prirenor.DA;
using System.Globalization;
using Prirenor.DataStore.WorkingTimeSchema;
using System;

namespace Prirenor.DataStore.Extract
{
    /// <summary>
    /// The script joins each qualifying work item to its case, workflow, task, state log and user.
    /// Because the join is to WISTATELOG, a work item with several log rows in the selected states
    /// yields several rows. Durations are given in minutes, in hours (divided by 60) and in working
    /// days (divided by 60 times the working hours), so 960 minutes with an 8-hour day gives 16
    /// hours and 2 days.
    /// </summary>
    internal class BaDsClosedCaseActivitiesSqlServer : DimensionBase , IDimension, IExtractData
    {
        /// <summary>
        /// Supplies the day length that fills {WORKINGHOURS}; it is set once in the constructor.
        /// </summary>
        private IWorkingTimeSchemaHelper _timeSchemaHelper;

        /// <summary>
        /// Scrip
        /// </summary>
        internal const string script = @"BEGIN     INSERT INTO BADSCLOSEDCASEACTIVITIES     SELECT  wi.idWorkItem AS idWorkitem,             wi.guidWorkitem AS guidWorkitem,             (DATEPART(YEAR, wi.wientrydate)*1000000) +             (DATEPART(MONTH, wi.wientrydate)*10000) +             (DATEPART(DAY, wi.wientrydate)*100) AS idEntryDate,             (DATEPART(YEAR, wi.wiestimatedsolutiondate)*1000000) +             (DATEPART(MONTH, wi.wiestimatedsolutiondate)*10000) +             (DATEPART(DAY, wi.wiestimatedsolutiondate)*100) AS idEstimatedSolutionDate,             (DATEPART(YEAR, wi.wisolutiondate)*1000000) +             (DATEPART(MONTH, wi.wisolutiondate)*10000) +             (DATEPART(DAY, wi.wisolutiondate)*100) AS idSolutionDate,             wi.wientrydate as wientrydate,             wi.wiestimatedsolutiondate as wiestimatedsolutiondate,            wi.wisolutiondate as wisolutiondate,             wfc.idWorkflow AS idWorkflow,             w.guidWorkflow AS guidWorkflow,             wilog.idUser AS idUser,             wfu.guidUser AS guidUser,             wfc.idCase AS idCase,             wfc.caseGUID AS guidCase,            wi.idTask AS idTask,             t.guidTask AS guidTask,             wilog.idState AS idState,             wi.widuration AS widuration,             wi.widuration / 60 AS durationhours,             wi.widuration / ( 60 * {WORKINGHOURS} ) AS durationdays     FROM     (         SELECT *         FROM VWBA_WFE_WORKITEMCL         WHERE  idcase IN         (             SELECT wfcl.idcase             FROM VWBA_WFE_WFCASECL wfcl             WHERE wfcl.idCase NOT IN ( SELECT idCase FROM BADSCLOSEDCASES)        )     ) AS wi     INNER JOIN VWBA_WFE_WFCASECL wfc ON wfc.idCase = wi.idCase     INNER JOIN WISTATELOG wilog ON wilog.idWorkItem = wi.idWorkItem     INNER JOIN WORKFLOW w ON wfc.idWorkflow = w.idWorkflow     INNER JOIN TASK t ON wi.idTask = t.idTask     INNER JOIN WFUSER wfu ON wilog.idUser = wfu.idUser     WHERE wilog.idState IN (4,7) END ";

        /// <summary>
        /// Initializes a new instance of the <see cref="BaDsClosedCaseActivitiesSqlServer" /> class.
        /// </summary>
        /// <param name="timeSchemaHelper">working time schema helper</param>
        public BaDsClosedCaseActivitiesSqlServer(IWorkingTimeSchemaHelper timeSchemaHelper) {
            _timeSchemaHelper = timeSchemaHelper;
        }

        /// <summary>
        /// Overrides the base class's name with the table that the script inserts into.
        /// </summary>
        protected override string DimName {
            get { return "BADSCLOSEDCASEACTIVITIES"; }
        }

        /// <summary>
        /// Execute query to insert
        /// </summary>
        /// <param name="source">source connection file</param>
        /// <param name="target">target connection file</param>
        public void ExtractData(CConfiguration source, CConfiguration target) {
            
            // Asked with the source configuration, so the day length follows the source's
            // working-time settings rather than the target's.
            var value = _timeSchemaHelper.GetHoursDayWithSchema(source);
            // Invariant culture keeps a period as the decimal separator if the value is
            // fractional, so the SQL text does not change with the machine's locale.
            var sqlScript = script.Replace("{WORKINGHOURS}", value.ToString(CultureInfo.InvariantCulture));

            // Runs on the target connection, and the script names the views and tables without a
            // database prefix, so the target database must be able to reach them.
            ExecuteSingleQuery(target, sqlScript);
        }

        /// <summary>
        /// Left empty because no follow-up work is needed after the insert.
        /// </summary>
        public void PostProcess(CConfiguration target) {

        }
    }
}
