/*
 * Rebuilds the NewActivities stage table on the target with every work item whose case BACaseDS
 * marks as 'closed'. FillStageTable deletes, creates and then inserts, reading the source through
 * three-part names. ClosedActivitiesNew uses the same table name, so whichever fill runs last
 * decides what the table holds.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract.Incremental.TemporalTables
{
    /// <summary>
    /// info from closed activities
    /// </summary>
    internal class ClosedActivities : StageTableBase
    {
        /// <summary>
        /// This name is shared with ClosedActivitiesNew.
        /// </summary>
        protected override string TableName {
            get { return "NewActivities"; }
        }

            /// <summary>
            /// Keeps separate open-case and closed-case columns so the same table layout can hold
            /// activities of either kind.
            /// </summary>
            private string CreateTableScript() {
            return string.Format($@"create table {TableName}                             (                                             idworkitem              bigint,                 entrydate               bigint,              estimatedsolutiondate   bigint,              solutiondate            bigint,              idprocess               int,                 iduser                  int,                 idopencase              int,                 idclosedcase            int,                 idtask                  int,                 durationminutes         int,                 durationhours           int,                 durationdays            int                 )                                            ");
        }

        /// <summary>
        /// The INSERT has no column list, so the selected values go into the table by position and
        /// their aliases are ignored. Getdimprocessid is named without a database prefix and so
        /// runs in the target database, while Getuseridfromworkitem runs in the source. The inner
        /// join to BAWorkitemDS means a closed case counts only if it has at least one tracked work
        /// item. IN keeps a case from being counted twice when it has several of them.
        /// </summary>
        private string FillTableScript(CConfiguration source) {
            return string.Format($@"INSERT into {TableName}                                                                                                                   SELECT                                                                                                                              act.idworkitem AS activityid,   ( Datepart(year, act.wientrydate) * 1000000 ) +       ( Datepart(month, act.wientrydate) * 10000 ) +       ( Datepart(day, act.wientrydate) * 100 ) +       ( Datepart(hour, act.wientrydate) )                     AS activityIdEntryDate,   ( Datepart(year, act.wiestimatedsolutiondate) * 1000000 ) +       ( Datepart(month, act.wiestimatedsolutiondate) * 10000 ) +       ( Datepart(day, act.wiestimatedsolutiondate) * 100 ) +       ( Datepart(hour, act.wiestimatedsolutiondate) )         AS activityEstimatedSolutionDate,   ( Datepart(year, act.wisolutiondate) * 1000000 ) +       ( Datepart(month, act.wisolutiondate) * 10000 ) +       ( Datepart(day, act.wisolutiondate) * 100 ) +       ( Datepart(hour, act.wisolutiondate) )                  AS activitySolutionDate,   {DefaultSchema}.Getdimprocessid(act.idcase)                                                                                                                                                                                               AS activityProcess,   {source.Database}.{DefaultSchema}.Getuseridfromworkitem(act.idworkitem)                                                                                                                                                                                 AS activityUser,   NULL							                                                                                                                                                                                                                  AS activityClosedCase,   act.idCase                                                                                                                                                                                                                    AS activityOpenCase,   act.idtask                                                                                                                                                                                                                    AS activityTask,   act.widuration                                                                                                                                                                                                                AS activitydurationminutes,   act.widuration / 60                                                                                                                                                                                                           AS activitydurationhours,   act.widuration / ( 60 * 8 )                                                                                                                                                                                                   AS activitydurationdays FROM   (SELECT *    FROM   {source.Database}.{DefaultSchema}.vwba_wfe_all_workitems   WHERE  idcase IN (    SELECT C.id FROM {source.Database}.{DefaultSchema}.BAWorkitemDS W INNER JOIN {source.Database}.{DefaultSchema}.BACaseDS C ON W.idCase = C.id WHERE C.state = 'closed'   )) act");
        }

        public override void CreateStageTable(CConfiguration target) {

            ExecuteSingleQuery(target, CreateTableScript());
        }

        /// <summary>
        /// The delete runs first because CREATE TABLE fails when the name is taken. The insert
        /// comes last because it needs the new table.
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
