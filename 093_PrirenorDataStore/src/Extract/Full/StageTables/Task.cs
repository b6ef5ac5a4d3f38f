/*
 * Builds and fills a staging table of tasks from the source task and TaskType tables. Each task
 * gets a readable display name, its estimated duration in minutes, whole hours and eight-hour
 * days, its type name, and its subtype from StageConversion. CreateStageTable creates the table
 * and FillStageTable inserts all rows in one statement, both over the target connection.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Incremental;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.DataStore.Extract.Full.StageTables
{
    /// <summary>
    /// PostProcess does nothing, so rows stay as the fill wrote them.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class Task : StageTableBase
    {
        #region Override methods
        /// <summary>
        /// Stage table name
        /// </summary>
        protected override string TableName
        {
            get
            {
                return "StageTask";
            }
        }

        /// <summary>
        /// Creates the stage
        /// </summary>
        /// <param name="target">Target database configuration.</param>
        public override void CreateStageTable(CConfiguration target)
        {
            // Both scripts are wrapped in BEGIN ... END and go through string.Format, so a literal
            // brace needs doubling. CREATE TABLE fails if StageTask already exists.
            ExecuteSingleQuery(target, CreateStageTask());
        }

        /// <summary>
        /// Fills the stage with data
        /// </summary>
        /// <param name="source">Source database configuration.</param>
        /// <param name="target">Target database configuration.</param>
        public override void FillStageTable(CConfiguration source, CConfiguration target)
        {
            // Runs on the target connection, so StageConversion and StageTask resolve there, while
            // task and TaskType are read from the source database named in the query.
            ExecuteSingleQuery(target, FillStageTask(source));
        }

        /// <summary>
        /// Handle post process logic
        /// </summary>
        /// <param name="source">Source database configuration.</param>
        /// <param name="target">Target database configuration.</param>
        public override void PostProcess(CConfiguration source, CConfiguration target)
        {
        }
        #endregion

        /// <summary>
        /// Generates the query that creates the stage task table.
        /// </summary>
        /// <returns></returns>
        private string CreateStageTask()
        {
            // The fill's SELECT fills these eight columns by position, so the names of its
            // expressions do not matter, only their order. tasksubtypename receives the
            // idTaskSubType value from StageConversion.
            return string.Format(@"BEGIN CREATE TABLE StageTask (     
                                                                    taskid                                  INT,     
                                                                    taskdisplayname                         NVARCHAR(80),     
                                                                    taskname                                NVARCHAR(52),     
                                                                    taskestimateddurationminutes            INT,     
                                                                    taskestimateddurationhours              INT,      
                                                                    taskestimateddurationdays               INT,     
                                                                    tasktypename							VARCHAR(50),     
                                                                    tasksubtypename			                VARCHAR(50), 
                                                                ) END");
        }

        /// <summary>
        /// Generates the query that fills the stage task table.
        /// </summary>
        /// <param name="source">Source database configuration.</param>
        /// <returns></returns>
        private string FillStageTask(CConfiguration source)
        {
            // The display name falls back in order: tskDisplayName if its LEN is above 0, else
            // tskName, else idTask as text, so task 42 with both names blank becomes '42'. LEN
            // ignores trailing spaces and gives NULL for NULL, so all-space and NULL names fall
            // through. The inner join with unqualified StageConversion keeps only the task types
            // listed there and repeats a task once per matching row, so StageConversion must be
            // filled first. Durations are minutes, cut to whole hours and eight-hour days, so 90
            // gives 1 and 0.
            return string.Format(@"BEGIN INSERT INTO StageTask                     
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
                                                            SELECT 
                                                                tsk.idTask AS taskid,            
                                                                CASE                
                                                                    WHEN len(tsk.tskDisplayName) > 0 THEN tsk.tskDisplayName                
                                                                    WHEN len(tsk.tskName) > 0 THEN tsk.tskName                
                                                                    ELSE CAST(tsk.idTask as varchar(max))            
                                                                END AS taskdisplayname,            
                                                                tsk.tskname AS taskname,    
                                                                tsk.tskDuration AS estimatedDurationMinutes,            
                                                                tt.tsktpname AS tasktype,            
                                                                c.idTaskSubType	AS taskclasification            
                                                            FROM   {0}.{1}.task tsk            
                                                            INNER JOIN StageConversion c ON tsk.idTaskType = c.idTaskType
                                                            INNER JOIN {0}.{1}.TaskType tt ON tsk.idTaskType = tt.idTaskType       
                                                         ) a END",
                                                         source.Database, DefaultSchema);
        }
    }

}
