/*
 * Loads closed cases into DimClosedCase. PrepareData rebuilds NewCase from the cases in state
 * 'newClosed' through NewClosedCases, then fills activities through ClosedActivitiesNew. After
 * that, a single insert copies all NewCase rows into the dimension. ExtractData runs these steps
 * in order, and PostProcess is empty.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Incremental.Dimension;
using Prirenor.DataStore.Extract.Incremental.TemporalTables;

namespace Prirenor.DataStore.Extract.Incremental.Dimension
{
    internal class ClosedCasesNew : DimensionBase, IDimension, IExtractData
    {
        /// <summary>
        /// NewClosedCases drops and recreates NewCase, so any rows left by the open-case stage are
        /// gone before the insert runs.
        /// </summary>
        private void PrepareData(CConfiguration source, CConfiguration target)
        {
            IStageTable closedCasesNew = new NewClosedCases();

            closedCasesNew.FillStageTable(source, target);

            IStageTable closedActivitiesNew = new ClosedActivitiesNew();

            closedActivitiesNew.FillStageTable(source, target);
        }

        private string InsertScript()
        {
            // NewClosedCases writes NULL into caseinternalstate for every row, so InternalState
            // ends up NULL for each row inserted here.
            return $@"insert into {DimName} 
                            (  
                                Id,  
                                RadNumber,  
                                InternalState,  
                                DurationMinutes,  
                                DurationHours,  
                                DurationDays  
                            ) 
                    select  
                                nc.idCase,  
                                nc.radnumber,  
                                nc.caseinternalstate,  
                                nc.durationMinutes,  
                                nc.durationHours,  
                                nc.durationDays 
                    from NewCase nc
                ";
        }

        protected override string DimName => "DimClosedCase";

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            PrepareData(source,target);

            // Reads NewCase, so it has to come after PrepareData.
            ExecuteSingleQuery(target,InsertScript());
        }

        public void PostProcess(CConfiguration target)
        {         
        }
    }
}
