/*
 * Appends to BADSCLOSEDCASES every closed case that is not already there, after first loading the
 * activities of those same cases. The case and activity scripts share the same {WORKINGHOURS}
 * substitution and the same date-key formula. Repeated runs add only cases that are missing,
 * because the script filters out ids already in the table.
 */
using Prirenor.DA;
using System.Globalization;
using Prirenor.DataStore.WorkingTimeSchema;
using System;


namespace Prirenor.DataStore.Extract
{
    /// <summary>
    /// Each inserted row carries the creation, solution and estimated solution dates both as
    /// integer keys and as raw values. It also carries the creator, the workflow, the case state
    /// and the duration in minutes, hours and working days.
    /// </summary>
    internal class BaDsClosedCasesSqlServer : DimensionBase, IDimension, IExtractData
    {
        private IWorkingTimeSchemaHelper _timeSchemaHelper;

        /// <summary>
        /// Scrip
        /// </summary>
        internal const string script = @"INSERT INTO BADSCLOSEDCASES SELECT  oc.idcase as idCase,         oc.CaseGUID as guidCase,         (DATEPART(YEAR, oc.cascreationdate)*1000000) +         (DATEPART(MONTH, oc.cascreationdate)*10000) +         (DATEPART(DAY, oc.cascreationdate)*100) as idCreationDate,         (DATEPART(YEAR, oc.cassolutiondate)*1000000) +         (DATEPART(MONTH, oc.cassolutiondate)*10000) +         (DATEPART(DAY, oc.cassolutiondate)*100) as	idSolutionDate,         (DATEPART(YEAR, oc.casestimatedsolutiondate)*1000000) +         (DATEPART(MONTH, oc.casestimatedsolutiondate)*10000) +         (DATEPART(DAY, oc.casestimatedsolutiondate)*100) as idEstimatedSolutionDate,         oc.cascreationdate as cascreationdate,         oc.cassolutiondate as cassolutiondate,         oc.casestimatedsolutiondate as casestimatedsolutiondate,         oc.idcreatoruser as idCreatorUser,        wfu.guidUser as guidCreatorUser,         oc.idWorkflow as idWorkflow,         w.guidWorkflow as guidWorkflow,         oc.idCaseState as idCaseState,         oc.duration	as duration,         oc.duration/60 as durationhours,         oc.duration/(60*{WORKINGHOURS}) as durationdays,         oc.radNumber,         oc.CaseClosed as caseClosed,         oc.hasCaseNumber as hasCaseNumber FROM  VWBA_WFE_WFCASECL oc INNER JOIN WORKFLOW w ON oc.idWorkflow = w.idWorkflow INNER JOIN WFUSER wfu ON oc.idCreatorUser = wfu.idUser WHERE oc.idCase NOT IN ( SELECT idCase FROM BADSCLOSEDCASES)";

        /// <summary>
        /// Initializes a new instance of the <see cref="BaDsClosedCasesSqlServer" /> class.
        /// </summary>
        /// <param name="timeSchemaHelper">working time schema helper</param>
        public BaDsClosedCasesSqlServer(IWorkingTimeSchemaHelper timeSchemaHelper) {
            _timeSchemaHelper = timeSchemaHelper;
        }

        protected override string DimName {
            get { return "BADSCLOSEDCASES"; }
        }

        /// <summary>
        /// Execute query to insert
        /// </summary>
        /// <param name="source">source connection file</param>
        /// <param name="target">target connection file</param>
        public void ExtractData(CConfiguration source, CConfiguration target) {
            // Activities must be loaded first: their script takes only cases not yet in
            // BADSCLOSEDCASES. If the cases were inserted first, the activities of the newly
            // closed cases would be skipped.
            var dataActivities = new BaDsClosedCaseActivitiesSqlServer(_timeSchemaHelper);
            dataActivities.ExtractData(source, target);

            // Looked up again rather than reused from the activities step, so both scripts ask the
            // helper for the same source value.
            var value = _timeSchemaHelper.GetHoursDayWithSchema(source);
            // The placeholder sits in the durationdays divisor. With 8 hours, a duration of 1440
            // minutes gives 1440/(60*8) = 3 days.
            var sqlScript = script.Replace("{WORKINGHOURS}", value.ToString(CultureInfo.InvariantCulture));
            // The NOT IN filter makes the insert skip cases that are already stored, so a second
            // run adds nothing new for them.
            ExecuteSingleQuery(target, sqlScript);
        }

        public void PostProcess(CConfiguration target) {

        }
    }
}
