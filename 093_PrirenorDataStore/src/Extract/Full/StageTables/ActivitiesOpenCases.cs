/*
 * Builds and fills a staging table with one row per work item whose case is in the open-case view.
 * CreateStageTable creates the table and FillStageTable runs one INSERT ... SELECT, both on the
 * target connection, so creation must come first. The fill reads work items from the source
 * database and calls Getdimprocessid and Getuseridfromworkitem, so those functions must already
 * exist. It also looks up dimopencase and dimclosedcase in the target database.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Incremental;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.DataStore.Extract.Full.StageTables
{
    /// <summary>
    /// Work items are kept only when their idcase is listed in vwba_wfe_wfcase. The left joins keep
    /// each of them even when dimopencase or dimclosedcase has no row for the case, leaving that id
    /// column NULL.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class ActivitiesOpenCases : StageTableBase
    {
        /// <summary>
        /// Text inserted as-is right after SELECT in the fill query. FillStageTable sets it to
        /// empty before building the query, so no row limit applies.
        /// </summary>
        private string _topRows = "";

        #region Override methods
        /// <summary>
        /// Stage table name
        /// </summary>
        protected override string TableName
        {
            get
            {
                return "StageActivitiesOpenCases";
            }
        }

        /// <summary>
        /// Creates the stage
        /// </summary>
        /// <param name="target">Target database configuration.</param>
        public override void CreateStageTable(CConfiguration target)
        {
            // Uses the target connection, and CREATE TABLE fails if StageActivitiesOpenCases
            // already exists in that database.
            ExecuteSingleQuery(target, CreateActivitiesOpenCases());
        }

        /// <summary>
        /// Fills the stage with data
        /// </summary>
        /// <param name="source">Source database configuration.</param>
        /// <param name="target">Target database configuration.</param>
        public override void FillStageTable(CConfiguration source, CConfiguration target)
        {
            _topRows = string.Empty;
            // _topRows must be reset before FillActivitiesOpenCases reads it. The INSERT runs on
            // the target connection, and source only supplies the database name that qualifies the
            // source views and functions.
            ExecuteSingleQuery(target, FillActivitiesOpenCases(source));
        }

        /// <summary>
        /// Handle post process logic
        /// </summary>
        /// <param name="source">Source database configuration.</param>
        /// <param name="target">Target database configuration.</param>
        public override void PostProcess(CConfiguration source, CConfiguration target)
        {
            //No implementation
        }

        #endregion

        /// <summary>
        /// Generates the query that creates the stage activity table for open cases.
        /// </summary>
        /// <returns></returns>
        private string CreateActivitiesOpenCases()
        {
            // Passed through string.Format without arguments, so literal braces would need
            // doubling. The INSERT in the fill has no column list and maps the twelve SELECT
            // expressions to these columns strictly in this order.
            return string.Format(@"BEGIN
                                                  CREATE TABLE StageActivitiesOpenCases
                  (
                         activityId                     int,
                    activityEntryDate              BIGINT,
                 activityEstimatedSolutionDate  BIGINT,
                 activitySolutionDate           BIGINT,
                 activityProcess                INT,
                    activityUser                   INT,
                    activityOpenCase               INT,
                    activityClosedCase             INT,
                    activityTask                   INT,
                    activityEstimatedDuration      INT,
                    activityEstimatedDurationHours INT,
                    activityEstimatedDurationDays  INT
                    )
                      END
        ");
        }

        /// <summary>
        /// Generates the query that performs the activities stage table filling operation for open cases.
        /// </summary>
        /// <param name="source">Source database configuration.</param>
        /// <returns></returns>
        private string FillActivitiesOpenCases(CConfiguration source)
        {
            // Dates become a YYYYMMDDHH number, year*1000000 + month*10000 + day*100 + hour,
            // matching StageDate.DateId. An entry at hour 9 on day 28 of month 11 ends in 112809.
            // A work item without a solution date gets NULL in activitySolutionDate. Aliases do
            // not steer the positional insert, so activitydurationminutes fills
            // activityEstimatedDuration. Integer division turns 500 minutes into 8 hours and 1
            // eight-hour day. Getdimprocessid, named by schema only, resolves in the target
            // database, and Getuseridfromworkitem is qualified with the source database.
            return string.Format(@"BEGIN
                                                                          INSERT INTO StageActivitiesOpenCases
                                       SELECT {0}
                                                                         act.idworkitem                             AS activityid,
           (DATEPART(YEAR, act.wientrydate)*1000000) +
                                                     (DATEPART(MONTH, act.wientrydate)*10000) +
                                                  (DATEPART(DAY, act.wientrydate)*100) +
                                                      (DATEPART(HOUR, act.wientrydate))      AS activityIdEntryDate,
        (DATEPART(YEAR, act.wiestimatedsolutiondate)*1000000) +
                                         (DATEPART(MONTH, act.wiestimatedsolutiondate)*10000) +
                                      (DATEPART(DAY, act.wiestimatedsolutiondate)*100) +
                                          (DATEPART(HOUR, act.wiestimatedsolutiondate)) AS activityEstimatedSolutionDate,
         (DATEPART(YEAR, act.wisolutiondate)*1000000) +
                                                  (DATEPART(MONTH, act.wisolutiondate)*10000) +
                                               (DATEPART(DAY, act.wisolutiondate)*100) +
                                                   (DATEPART(HOUR, act.wisolutiondate))   AS activitySolutionDate,
                         {1}.Getdimprocessid(act.idcase)            AS activityProcess,
                                                  {2}.{1}.Getuseridfromworkitem(act.idworkitem)  AS activityUser,
                             doc.id                                     AS activityOpenCase,
                             ddc.id                                     AS activityClosedCase,
                             act.idTask                                 AS activityTask,
                                                 act.widuration                             AS activitydurationminutes,
                                              act.widuration / 60                        AS activitydurationhours,
                                             act.widuration / ( 60 * 8 )                AS activitydurationdays
                                      FROM
                                                                           (
                                                                                       SELECT *
                                                   FROM   {2}.{1}.vwba_wfe_all_workitems
                                                                                   WHERE  idcase IN
                                                                            (
                                                                                       SELECT idcase
                                                                               FROM   {2}.{1}.vwba_wfe_wfcase
                                                              )
                     ) AS act
                                                                                    LEFT OUTER JOIN dimopencase doc ON doc.id = act.idcase
                                      LEFT OUTER JOIN dimclosedcase ddc ON ddc.id = act.idcase
                                 END
        ", _topRows, DefaultSchema, source.Database);
        }
    }
}
