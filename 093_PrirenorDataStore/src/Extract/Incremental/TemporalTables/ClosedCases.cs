/*
 * Rebuilds the NewCase stage table on the target with the cases that the source's BACaseDS marks
 * as 'closed'. FillStageTable drops the old table, creates it empty and fills it from the source's
 * VWBA_WFE_ALL_CASES view, read through three-part names.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract.Incremental.TemporalTables
{
    /// <summary>
    /// Each row holds the case's hourly date keys, creator, process dimension id and duration
    /// figures, plus a case state left NULL and the rad number.
    /// </summary>
    internal class ClosedCases : StageTableBase
    {
        /// <summary>
        /// The name used by both the create and fill scripts.
        /// </summary>
        protected override string TableName {
            get { return "NewCase"; }
        }

        /// <summary>
        /// The date columns are bigint to hold keys such as 2000010114 (year, month, day and hour).
        /// caseinternalstate receives NULL from the fill and has no other writer here.
        /// </summary>
        private string CreateTableScript() {
            return string.Format($@"CREATE TABLE {DefaultSchema}.{TableName}                     (                                         idCase                  int NOT NULL,    creationdate            bigint,          estimatedsolutiondate   bigint,          solutiondate            bigint,          idUser                  int,             processId               int,             durationMinutes         int,             durationHours           int,             durationDays            int,             durationsquared         int,             caseinternalstate       varchar(80),     radnumber               varchar(50)     )                                        ");
        }

        /// <summary>
        /// The INSERT names its columns, so values go in by position in that list, whatever the
        /// select's aliases say. Days use a fixed 8-hour day, and durationsquared is the whole-day
        /// count times itself. For example, 1440 minutes gives 24 hours, 3 days and 9.
        /// GetDimProcessId is named without a database prefix, so it is resolved in the target
        /// database.
        /// </summary>
        private string FillTableScript(CConfiguration source) {
            return string.Format($@"insert into {TableName}                                                                   (                                                                                idCase,                                                                          creationdate,                                                                    estimatedsolutiondate,                                                           solutiondate,                                                                    idUser,                                                                          processId,                                                                       durationMinutes,                                                                 durationHours,                                                                   durationDays,                                                                    durationsquared,                                                                 caseinternalstate,                                                               radnumber                                                                        )                                                                               select 	                                                                         idCase,                                                                          (DATEPART(YEAR, casCreationDate)*1000000) +                                          (DATEPART(MONTH, casCreationDate)*10000) +                                       (DATEPART(DAY, casCreationDate)*100) +                                           (DATEPART(HOUR, cascreationdate))	as	caseidcreationdate,                  (DATEPART(YEAR, casEstimatedSolutionDate)*1000000) +                                 (DATEPART(MONTH, casEstimatedSolutionDate)*10000) +                              (DATEPART(DAY, casEstimatedSolutionDate)*100) +                                  (DATEPART(HOUR, casEstimatedSolutionDate))	as	caseidsolutiondate,          (DATEPART(YEAR, casSolutionDate)*1000000) +                                          (DATEPART(MONTH, casSolutionDate)*10000) +                                       (DATEPART(DAY, casSolutionDate)*100) +                                           (DATEPART(HOUR, casSolutionDate)) as	caseidestimatedsolutiondate,         idCreatorUser,                                                                   {DefaultSchema}.GetDimProcessId(idCase) as processdimid,                                     duration,                                                                        duration / 60 as durationhours,                                                  duration / (60*8) as durationdays,                                               (duration / (60*8)) * (duration / (60*8)) as durationsquared,                    NULL,                                                                            radNumber                                                                       from                                                                              {source.Database}.{DefaultSchema}.VWBA_WFE_ALL_CASES wfc	                                                where idCase in                                                                   (                                                                                   SELECT id FROM {source.Database}.{DefaultSchema}.BACaseDS WHERE state = 'closed'                        )                                                                               ");
        }

        public override void CreateStageTable(CConfiguration target) {
            ExecuteSingleQuery(target, CreateTableScript());
        }

        /// <summary>
        /// The stage table is dropped and created again on each fill, so its contents always come
        /// from the latest run and are never appended.
        /// </summary>
        public override void FillStageTable(CConfiguration source, CConfiguration target) {
            DeleteStageTable(target);
            CreateStageTable(target);
            ExecuteSingleQuery(target, FillTableScript(source));
        }

        public override void PostProcess(CConfiguration source, CConfiguration target) {
                        
        }
    }
}
