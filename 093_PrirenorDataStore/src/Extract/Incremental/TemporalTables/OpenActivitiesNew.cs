/*
 * Rebuilds the target's NewActivities table with the work items of cases whose BACaseDS state is
 * 'new', read from the source database. FillStageTable drops the table, recreates it and runs the
 * insert, so each call replaces the previous contents. Dates become integer hour keys, and minutes
 * are split into hours and eight-hour days. Each row carries its case as the open case, while the
 * closed-case column stays NULL.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract.Incremental.TemporalTables
{
    internal class OpenActivitiesNew: StageTableBase
    {
        private string CreateTableScript()
        {
            // The insert has no column list, so it fills these twelve columns by position. Facts
            // that copy this table with select * depend on the same order.
            return $@"create table {TableName}
                    ( 
                        idworkitem              bigint, 
                        entrydate               bigint,
                        estimatedsolutiondate   bigint,
                        solutiondate            bigint,
                        idprocess               int,
                        iduser                  int,
                        idopencase              int,
                        idclosedcase            int,
                        idtask                  int,
                        durationminutes         int,
                        durationhours           int,
                        durationdays            int
                    ) 
                ";
        }

        private string FillTableScript(CConfiguration source)
        {
            // A case qualifies when its state is 'new' and it has at least one BAWorkitemDS row.
            // All of its work items from vwba_wfe_all_workitems are then taken, including ones
            // absent from BAWorkitemDS. Duplicate ids in the IN list add no extra rows. Each date
            // key is year*1000000 + month*10000 + day*100 + hour, or NULL for a NULL date. A
            // widuration of 960 gives 16 hours and 2 days. Getuseridfromworkitem runs in the
            // source database, while Getdimprocessid, having no database prefix, runs in the
            // target.
            return $@"INSERT into {TableName} 
                                                SELECT 
                                                    act.idworkitem    AS activityid, 
                                                    ( Datepart(year, act.wientrydate) * 1000000 ) +  
                                                    ( Datepart(month, act.wientrydate) * 10000 ) +  
                                                    ( Datepart(day, act.wientrydate) * 100 ) +  
                                                    ( Datepart(hour, act.wientrydate) )  AS activityIdEntryDate,
                                                    ( Datepart(year, act.wiestimatedsolutiondate) * 1000000 ) +  
                                                    ( Datepart(month, act.wiestimatedsolutiondate) * 10000 ) +  
                                                    ( Datepart(day, act.wiestimatedsolutiondate) * 100 ) +  
                                                    ( Datepart(hour, act.wiestimatedsolutiondate) ) AS activityEstimatedSolutionDate, 
                                                    ( Datepart(year, act.wisolutiondate) * 1000000 ) +  
                                                    ( Datepart(month, act.wisolutiondate) * 10000 ) +  
                                                    ( Datepart(day, act.wisolutiondate) * 100 ) +  
                                                    ( Datepart(hour, act.wisolutiondate) )   AS activitySolutionDate, 
                                                    {DefaultSchema}.Getdimprocessid(act.idcase)  AS activityProcess, 
                                                    {source.Database}.{DefaultSchema}.Getuseridfromworkitem(act.idworkitem)    AS activityUser, 
                                                    act.idCase    AS activityOpenCase, 
                                                    NULL          AS activityClosedCase, 
                                                    act.idtask    AS activityTask, 
                                                    act.widuration  AS activitydurationminutes, 
                                                    act.widuration / 60 AS activitydurationhours, 
                                                    act.widuration / ( 60 * 8 )  AS activitydurationdays 
                                                FROM   (  
                                                        SELECT *  
                                                        FROM  {source.Database}.{DefaultSchema}.vwba_wfe_all_workitems  
                                                        WHERE idcase IN (  
                                                            SELECT C.id FROM {source.Database}.{DefaultSchema}.BAWorkitemDS W INNER JOIN {source.Database}.{DefaultSchema}.BACaseDS C ON W.idCase = C.id WHERE C.state = 'new'
                                                            ) 
                                                        ) act 
                                                ";
        }

        protected override string TableName => "NewActivities";

        public override void CreateStageTable(CConfiguration target)
        {
            // A plain CREATE that fails if NewActivities already exists.
            ExecuteSingleQuery(target, CreateTableScript());
        }

        public override void FillStageTable(CConfiguration source, CConfiguration target)
        {
            // Dropping first lets the plain CREATE succeed on repeat runs and keeps rows from a
            // previous run out of the table.
            DeleteStageTable(target);
            CreateStageTable(target);
            ExecuteSingleQuery(target, FillTableScript(source));
        }

        public override void PostProcess(CConfiguration source, CConfiguration target)
        {
           
        }
    }
}
