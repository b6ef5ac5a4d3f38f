/*
 * Stages source tasks that are not already present, row for row, in DimTask, writing them into a
 * StageTask table in the target. CreateStageTable only creates, so callers drop the table first,
 * as the Task dimension does. FillStageTable then runs one insert that joins source tasks to their
 * task type and to the target's StageConversion table.
 */
using Prirenor.DA;
using System;

namespace Prirenor.DataStore.Extract.Incremental.StageTables
{
    internal class Task : StageTableBase
    {
        protected override string TableName => "StageTask";

        public override void CreateStageTable(CConfiguration target)
        {
            ExecuteSingleQuery(target, CreateStageTask());
        }

        public override void FillStageTable(CConfiguration source, CConfiguration target)
        {
            ExecuteSingleQuery(target, FillStageTask(source));
        }

        public override void PostProcess(CConfiguration source, CConfiguration target)
        {
        }

        private string CreateStageTask()
        {
            // The insert into this table has no column list, so the eight columns are filled by
            // position. Display names are limited to 80 characters and names to 52.
            return $@"BEGIN CREATE TABLE StageTask (     
                taskid                       INT,     
                taskdisplayname              NVARCHAR(80),    
                taskname                     NVARCHAR(52),    
                taskestimateddurationminutes INT,     
                taskestimateddurationhours   INT,     
                taskestimateddurationdays    INT,     
                tasktypename				  VARCHAR(50),        
                tasksubtypename			  VARCHAR(50), 
                ) END"
            ;
        }

        private string FillStageTask(CConfiguration source)
        {
            // The display name is tskDisplayName when non-empty, else tskName, else the task id as
            // text. LEN of NULL is NULL, so a NULL name falls through just like an empty one.
            // Tasks whose type has no StageConversion row are dropped by the inner join. A
            // duration of 960 minutes gives 16 hours and 2 eight-hour days. EXCEPT compares whole
            // rows with DimTask and returns distinct rows, so a task whose name or duration
            // changed is staged again under the same id.
            return $@"INSERT INTO StageTask
                             SELECT 
		                a.taskid,
        			a.taskdisplayname,
        			a.taskname,
                                a.estimatedDurationMinutes,
                               a.estimatedDurationMinutes/60,
                            a.estimatedDurationMinutes/(60*8),
        			a.tasktype,
        			a.taskclasification
                             FROM 
                                   (
                                       SELECT tsk.idTask AS taskid,
                                       CASE
                                       WHEN len(tsk.tskDisplayName) > 0 THEN tsk.tskDisplayName
                                       WHEN len(tsk.tskName) > 0 THEN tsk.tskName
                                       ELSE CAST(tsk.idTask as varchar(max)) 
                                       END AS taskdisplayname,
                                       tsk.tskname AS taskname, 
		                     tsk.tskDuration AS estimatedDurationMinutes,
                                       tt.tsktpname AS tasktype,
                                       c.idTaskSubType	AS taskclasification
                                     FROM   {source.Database}.{DefaultSchema}.task tsk
                                    INNER JOIN StageConversion c
                                       ON tsk.idTaskType = c.idTaskType
                  INNER JOIN {source.Database}.{DefaultSchema}.TaskType tt
                                       ON tsk.idTaskType = tt.idTaskType
                              ) a
                              EXCEPT
                               SELECT
                                  Id,
                                  DisplayName,
                                  Name,
                                  EstimatedDurationMinutes,
                                  EstimatedDurationHours,
                                  EstimatedDurationDays,
                                  Type,
                                  Clasification
                              FROM
                                  DimTask
                              ";
        }
        
    }
}
