/*
 * Loads workflows into DimProcess. ExtractData first recreates five helper functions through
 * RecreateFunction, then rebuilds StageProcess through ProcessPath, and finally copies every
 * staged row into DimProcess. The order matters because the staging query calls those functions in
 * the source database. PostProcess does nothing.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Full.Functions;
using Prirenor.DataStore.Extract.Incremental.StageTables;

namespace Prirenor.DataStore.Extract.Incremental.Dimension
{
    public class Process : DimensionBase, IDimension, IExtractData
    {
        protected override string DimName => "DimProcess";
        
        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            PrepareFunctions(source, target);

            PrepareStageTable(source, target);

            ExecuteSingleQuery(target, FillDimProcess());
 
        }

        public void PostProcess(CConfiguration target) {

        }         

        private string FillDimProcess()
        {
            // This INSERT has no column list, so DimProcess's columns must be in the same order as
            // this select. Iddimprocess is not copied.
            return @"INSERT INTO DimProcess 
                 SELECT 
                    Idworkflow,
                    Processname,
                   Wfactive,
                   Processpath,
                   Workflowpath,
                    EstimatedDuration,
                    EstimatedDurationHours,
                    EstimatedDurationDays
	FROM 
               StageProcess
        ";
        }

        private void PrepareStageTable(CConfiguration source, CConfiguration target)
        {
            IStageTable processPath = new Prirenor.DataStore.Extract.Incremental.StageTables.ProcessPath();
            
            // The order is drop, create, fill. ProcessPath's CreateStageTable does not drop an
            // existing table, so the delete has to come first.
            processPath.DeleteStageTable(target);
            processPath.CreateStageTable(target);
            processPath.FillStageTable(source,target);    
        }

        private void PrepareFunctions(CConfiguration source, CConfiguration target)
        {
            IFunction getCasePath = new GetCasePath();
            IFunction getCasePathNames = new GetCasePathNames();
            IFunction getWfActive = new GetWfActive();
            IFunction getWorkflowDuration = new GetWorkflowDuration();
            IFunction getWorkflowName = new GetWorkflowName();

            // Each function is rebuilt from the source to the target configuration before the
            // staging query uses it.
            getCasePath.RecreateFunction(source, target);
            getCasePathNames.RecreateFunction(source, target);
            getWfActive.RecreateFunction(source, target);
            getWorkflowDuration.RecreateFunction(source, target);
            getWorkflowName.RecreateFunction(source, target);

            

        }
    }
}
