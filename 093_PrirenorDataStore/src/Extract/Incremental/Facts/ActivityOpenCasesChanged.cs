/*
 * Updates existing FactActivityOpenCases rows from a changed-activities staging table. FillFact
 * first fills that stage from source into target, then runs one UPDATE joined on the work item id.
 * ExtractData only calls FillFact, and PostProcess does nothing.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Incremental.Facts;
using Prirenor.DataStore.Extract.Incremental.TemporalTables;

namespace Prirenor.DataStore.Extract.Incremental.Facts
{
    internal class ActivityOpenCasesChanged : FactBase, IFact, IExtractData
    { 
            private string FillFactScript()
        {
            // Only fact rows whose Id equals an ActivityChanged idWorkitem are changed. Fact rows
            // with no match keep their values, and staged rows with no matching fact row are
            // ignored. If several staged rows share one idWorkitem, SQL Server applies one of them
            // with no defined choice.
            return $@"UPDATE {FactName}                                          
                        SET                                                   
                           {FactName}.IdEstimatedSolutionDate = estimatedSolutionDate,    
                           {FactName}.IdSolutionDate = solutionDate,                      
                           {FactName}.IdUser = ActivityChanged.idUser,                      
                           {FactName}.DurationMinutes = ActivityChanged.durationMinutes,  
                           {FactName}.DurationHours = ActivityChanged.durationHours,      
                           {FactName}.DurationDays = ActivityChanged.durationDays        
                       FROM ActivityChanged                                               
                       WHERE Id = idWorkitem                                              
                      ";
        }

        private void PrepareData(CConfiguration source, CConfiguration target)
        {
            IStageTable activitiesChanged = new ActivitiesChanged();

            activitiesChanged.FillStageTable(source, target);
        }

        protected override string FactName => "FactActivityOpenCases";

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            FillFact(source, target);
        }

        public void PostProcess(CConfiguration target)
        {
        }

        public void FillFact(CConfiguration source, CConfiguration target)
        {
             // Staging must run first, because the update reads ActivityChanged.
             PrepareData(source,target);

            ExecuteSingleQuery(target, FillFactScript());
        }
    }
}
