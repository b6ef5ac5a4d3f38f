/*
 * Builds and fills a staging table of processes, one row per distinct combination of workflow-ID
 * path, workflow-name path and workflow found across all cases. CreateStageTable runs the CREATE
 * TABLE text and FillStageTable runs one INSERT ... SELECT on the target connection, after the
 * table exists. The fill depends on GetCasePath, GetCasePathNames, GetWorkflowName, GetWfActive
 * and GetWorkflowDuration. It trims the path the same way GetDimProcessId does before its
 * DimProcess lookup.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Incremental;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.DataStore.Extract.Full.StageTables
{
    /// <summary>
    /// PostProcess is empty, so the staged rows stay exactly as the single INSERT wrote them.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class Process : StageTableBase
    {
        #region Override methods
        /// <summary>
        /// Stage table name
        /// </summary>
        protected override string TableName
        {
            get
            {
                return "StageProcess";
            }
        }

        /// <summary>
        /// Creates the stage
        /// </summary>
        /// <param name="target">Target database configuration.</param>
        public override void CreateStageTable(CConfiguration target)
        {
            // CREATE TABLE fails if StageProcess already exists in the target database.
            ExecuteSingleQuery(target, CreateStageProcessPath());
        }

        /// <summary>
        /// Fills the stage with data
        /// </summary>
        /// <param name="source">Source database configuration.</param>
        /// <param name="target">Target database configuration.</param>
        public override void FillStageTable(CConfiguration source, CConfiguration target)
        {
            // Runs the INSERT on the target connection. source only supplies the database name
            // that qualifies the case view and the functions.
            ExecuteSingleQuery(target, FillStageProcessPath(source));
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
        /// Generates the query that creates the stage process table.
        /// </summary>
        /// <returns></returns>
        private string CreateStageProcessPath()
        {
            // Iddimprocess is an identity column, so the fill's positional INSERT skips it, and
            // the eight selected values land in Processpath through EstimatedDurationDays in that
            // order. The first row gets 1 and each later row the next number.
            return string.Format(@"CREATE TABLE StageProcess (   
                                                        Iddimprocess             INT IDENTITY(1, 1),   
                                                        Processpath              VARCHAR(MAX),         
                                                        Idworkflow               INT,                  
                                                        Processname              VARCHAR(MAX),         
                                                        Wfactive                 INT,                  
                                                        Workflowpath             VARCHAR(MAX),         
                                                        EstimatedDuration        INT,                  
                                                        EstimatedDurationHours   INT,                  
                                                        EstimatedDurationDays	 INT                 
                                                        )");
        }

        /// <summary>
        /// Generates the query that fills the stage process table.
        /// </summary>
        /// <param name="source">Source database configuration.</param>
        /// <returns></returns>
        private string FillStageProcessPath(CConfiguration source)
        {
            // The inner query computes both paths for every case in VWBA_WFE_ALL_CASES. GROUP BY
            // then collapses cases that share the same ID path, name path and workflow into one
            // row. LEFT with LEN minus one drops the trailing dot, turning '3.7.' into '3.7' and
            // 'Intake.Review.' into 'Intake.Review', while a NULL path stays NULL. All five
            // functions are called through the source database and schema, so they must exist
            // there. The duration is fetched three times, and 600 minutes gives 10 hours and 1 day
            // under integer division.
            return string.Format(@"INSERT INTO StageProcess   
                                                        SELECT                          
                                                                                LEFT(Path1, Len(Path1) - 1)                     AS path, 
                                                                                Idworkflow                                      AS Idworkflow,                 
                                                                                {0}.{1}.GetWorkflowName(Idworkflow)             AS processname,                
                                                                                {0}.{1}.GetWfActive(Idworkflow)                 AS wfactive,   
                                                                                LEFT(Path2, Len(Path2) - 1)                     AS pathname,     
                                                                                {0}.{1}.GetWorkflowDuration(Idworkflow)         AS estimatedDuration,     
                                                                                {0}.{1}.GetWorkflowDuration(Idworkflow)/60      AS estimatedDurationHours,    
                                                                                {0}.{1}.GetWorkflowDuration(Idworkflow)/(60*8)  AS estimatedDurationDays    
                                                        FROM                          
                                                       (                                                                                 
                                                            SELECT                                    
                                                                {0}.{1}.GetCasePath(wfc.Idcase)             AS path1,                          
                                                                wfc.Idworkflow	                            AS idworkflow,                     
                                                                {0}.{1}.GetCasePathNames(wfc.Idcase)		AS path2  
                                                            FROM  {0}.{1}.VWBA_WFE_ALL_CASES wfc) s  
                                                GROUP  BY   Path1, Path2, Idworkflow  
                                                                           ", source.Database, DefaultSchema);
        }
    }
}
