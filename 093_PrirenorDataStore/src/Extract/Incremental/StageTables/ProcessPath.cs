/*
 * Stages the workflows not yet in DimProcess into a StageProcess table in the target. The fill
 * query calls functions in the source database to get each case's path, path names, workflow name,
 * active flag and estimated duration. It then groups the results by path and workflow.
 * CreateStageTable does not drop an existing table, so callers delete it first, as the Process
 * dimension does.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Incremental;

namespace Prirenor.DataStore.Extract.Incremental.StageTables
{
    internal class ProcessPath : StageTableBase
    {
        private string CreateStageProcessPath()
        {
            // Iddimprocess is not in the fill's column list, so it stays NULL in every staged row.
            return @"CREATE TABLE StageProcess 
                     ( 
                        Iddimprocess             INT,  
                        Processpath              VARCHAR(MAX),
                        Idworkflow               INT,  
                        Processname              VARCHAR(MAX),
                        Wfactive                 INT,  
                        Workflowpath             VARCHAR(MAX),
                        EstimatedDuration        INT,  
                        EstimatedDurationHours   INT,  
                        EstimatedDurationDays	INT
                     )	";
        }
        private string FillStageProcessPath(CConfiguration source)
        {
            // Reads only workflows whose id appears in VWBA_WFE_ALL_CASES and not among the
            // DimProcess Ids, so a rerun skips workflows already loaded. LEFT(x, LEN(x) - 1) drops
            // the last character of each path. GROUP BY collapses cases with the same two paths,
            // so a workflow whose cases took different paths yields several rows.
            // GetWorkflowDuration is called three times per row: a duration of 960 gives 16 hours
            // and 2 eight-hour days.
            return $@"INSERT INTO StageProcess
                (
                                Processpath,
                                Idworkflow,
                                Processname,
                                Wfactive,
                                Workflowpath,
                                EstimatedDuration,
                                EstimatedDurationHours,
                                EstimatedDurationDays
                ) 
                SELECT 
                    LEFT(Path1, Len(Path1) - 1) 
                    AS path, 
                    Idworkflow AS Idworkflow, {source.Database}.{DefaultSchema}.GetWorkflowName(Idworkflow) 
                    AS processname, 
                {source.Database}.{DefaultSchema}.GetWfActive(Idworkflow) 
                AS wfactive, 
                LEFT(Path2, Len(Path2) - 1) 
                AS pathname, 
                {source.Database}.{DefaultSchema}.GetWorkflowDuration(Idworkflow) 
                AS estimatedDuration, 
                {source.Database}.{DefaultSchema}.GetWorkflowDuration(Idworkflow)/60 
                AS estimatedDurationHours, 
                {source.Database}.{DefaultSchema}.GetWorkflowDuration(Idworkflow)/(60*8) 
                AS estimatedDurationDays 
                FROM 
                (
                SELECT 
                   {source.Database}.{DefaultSchema}.GetCasePath(wfc.Idcase) 
                    AS path1, 
                    wfc.Idworkflow	
                    AS idworkflow, 
                    {source.Database}.{DefaultSchema}.GetCasePathNames(wfc.Idcase) 
                    AS path2  
                FROM   {source.Database}.{DefaultSchema}.VWBA_WFE_ALL_CASES wfc
                WHERE WFC.idWorkflow IN 
                (
           	    SELECT 
                    DISTINCT idWorkflow
	        FROM {source.Database}.{DefaultSchema}.VWBA_WFE_ALL_CASES
 	    EXCEPT 
 	    SELECT 
                    Id
	        FROM DimProcess 
                ) 
                ) s 
                GROUP  BY Path1, Path2, Idworkflow 
                ";
        }

        protected override string TableName => "StageProcess";

        public override void CreateStageTable(CConfiguration target)
        {
            // A plain CREATE that fails if StageProcess already exists.
            ExecuteSingleQuery(target, CreateStageProcessPath());
   
        }

        public override void FillStageTable(CConfiguration source, CConfiguration target)
        {
            ExecuteSingleQuery(target, FillStageProcessPath(source));        
        }

        public override void PostProcess(CConfiguration source, CConfiguration target)
        {     
        }
    }
}
