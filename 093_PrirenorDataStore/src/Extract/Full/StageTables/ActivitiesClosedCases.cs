/*
 * Builds and fills a staging table with one row per work item whose case is in the closed-case
 * view. CreateStageTable runs the CREATE TABLE script and FillStageTable runs a single INSERT ...
 * SELECT, both over the target connection, so the table must be created before it is filled. The
 * fill reads work items from the source database and calls Getdimprocessid and
 * Getuseridfromworkitem, so those functions must exist beforehand. It also joins to dimopencase
 * and dimclosedcase in the target database.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Incremental;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.DataStore.Extract.Full.StageTables
{
    /// <summary>
    /// Work items are limited to those whose idcase appears in vwba_wfe_wfcasecl. The left joins to
    /// dimopencase and dimclosedcase keep every such work item, and leave activityOpenCase or
    /// activityClosedCase NULL when the case has no dimension row.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class ActivitiesClosedCases : StageTableBase
    {
        /// <summary>
        /// Text placed verbatim right after SELECT in the fill query. FillStageTable resets it to
        /// empty just before building the query, so every matching row is taken.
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
                return "StageActivitiesClosedCases";
            }
        }

        /// <summary>
        /// Creates the stage
        /// </summary>
        /// <param name="target">Target database configuration.</param>
        public override void CreateStageTable(CConfiguration target)
        {
            // Runs on the target connection, and CREATE TABLE fails if StageActivitiesClosedCases
            // already exists there.
            ExecuteSingleQuery(target, CreateActivitiesClosedCases());
        }

        /// <summary>
        /// Fills the stage with data
        /// </summary>
        /// <param name="source">Source database configuration.</param>
        /// <param name="target">Target database configuration.</param>
        public override void FillStageTable(CConfiguration source, CConfiguration target)
        {
            _topRows = string.Empty;
            // The query is built only after _topRows is reset, and it runs on the target
            // connection. The source configuration only supplies the database name placed in the
            // query.
            ExecuteSingleQuery(target, FillActivitiesClosedCases(source));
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
        /// Generates the query that creates the stage activity table for closed cases.
        /// </summary>
        /// <returns></returns>
        private string CreateActivitiesClosedCases()
        {
            // The text goes through string.Format with no arguments, so any brace added to it must
            // be doubled. The fill's INSERT has no column list, so these twelve columns are filled
            // by position and their order must match the SELECT.
            return string.Format(@"BEGIN
                                         CREATE TABLE StageActivitiesClosedCases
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
        /// Generates the query that performs the activities stage table filling operation for closed cases.
        /// </summary>
        /// <param name="source">Source database configuration.</param>
        /// <returns></returns>
        private string FillActivitiesClosedCases(CConfiguration source)
        {
            // Each date becomes year*1000000 + month*10000 + day*100 + hour, so month 3, day 5,
            // hour 14 ends in 030514, the DateId layout that StageDate uses. Minutes are dropped
            // and a NULL date gives NULL. The positional insert ignores aliases, so
            // activitydurationminutes lands in activityEstimatedDuration. Integer division turns
            // 150 minutes into 2 hours and 0 eight-hour days. Getdimprocessid is named by schema
            // only and resolves in the target database, while Getuseridfromworkitem is named with
            // the source database.
            return string.Format(@"BEGIN
                                                                                        INSERT INTO StageActivitiesClosedCases
                                                       SELECT {0}
                                                                                                act.idworkitem                              AS activityid,
                                                        (DATEPART(YEAR, act.wientrydate)*1000000) +
                                                                                 (DATEPART(MONTH, act.wientrydate)*10000) +
                                                  (DATEPART(DAY, act.wientrydate)*100) +
                                                      (DATEPART(HOUR, act.wientrydate))           AS activityIdEntryDate,
                     (DATEPART(YEAR, act.wiestimatedsolutiondate)*1000000) +
                                     (DATEPART(MONTH, act.wiestimatedsolutiondate)*10000) +
                                   (DATEPART(DAY, act.wiestimatedsolutiondate)*100) +
                                       (DATEPART(HOUR, act.wiestimatedsolutiondate)) AS activityEstimatedSolutionDate,
       (DATEPART(YEAR, act.wisolutiondate)*1000000) +
                                              (DATEPART(MONTH, act.wisolutiondate)*10000) +
                                            (DATEPART(DAY, act.wisolutiondate)*100) +
                                                (DATEPART(HOUR, act.wisolutiondate))        AS activitySolutionDate,
                                               {1}.Getdimprocessid(act.idcase)                AS activityProcess,
                                                    {2}.{1}.Getuseridfromworkitem(act.idworkitem)  AS activityUser,
                                                       doc.id                                         AS activityOpenCase,
                                                    ddc.id                                         AS activityClosedCase,
                                                  act.idTask                                     AS activityTask,
                                                      act.widuration                                 AS activitydurationminutes,
                                                  act.widuration / 60                            AS activitydurationhours,
                                               act.widuration / ( 60 * 8 )                    AS activitydurationdays
                                                FROM
                                                                                        (
                                                                                        SELECT *
                                                 FROM   {2}.{1}.vwba_wfe_all_workitems
                                                                                 WHERE  idcase IN
                                                                          (
                                                                                       SELECT
                                                                                    idcase
                                                                            FROM   {2}.{1}.vwba_wfe_wfcasecl
                                                        )
                ) AS act
                                                                            LEFT OUTER JOIN dimopencase doc ON doc.id = act.idcase
                                LEFT OUTER JOIN dimclosedcase ddc ON ddc.id = act.idcase
                           END
 ", _topRows, DefaultSchema, source.Database);
        }
    }
}
