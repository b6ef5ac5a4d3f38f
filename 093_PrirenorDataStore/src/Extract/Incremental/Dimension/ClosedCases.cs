/*
 * Loads closed cases into the DimClosedCase dimension. ExtractData first runs PrepareData, which
 * fills the ClosedCases and ClosedActivities staging tables from the source configuration into the
 * target. It then runs one insert that copies the rows of the target's NewCase table into the
 * dimension. PostProcess does nothing.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Incremental.Dimension;
using Prirenor.DataStore.Extract.Incremental.TemporalTables;

namespace Prirenor.DataStore.Extract.Incremental.Dimension
{
    internal class ClosedCases : DimensionBase, IDimension, IExtractData
    {
        /// <summary>
        /// Cases are staged before activities. Both stages receive the same source and target
        /// configurations on every call.
        /// </summary>
        private void PrepareData(CConfiguration source, CConfiguration target)
        {
            IStageTable closedCases = new Prirenor.DataStore.Extract.Incremental.TemporalTables.ClosedCases();

            closedCases.FillStageTable(source, target);

            IStageTable activities = new Prirenor.DataStore.Extract.Incremental.TemporalTables.ClosedActivities();

             activities.FillStageTable(source, target);
        }

        private string InsertScript()
        {
            // There is no filter or join, so each NewCase row becomes one dimension row, with
            // idCase as Id. The durations are copied unchanged.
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

            // Must follow PrepareData, because the insert reads NewCase exactly as the staging
            // left it.
            ExecuteSingleQuery(target,InsertScript());
        }

        public void PostProcess(CConfiguration target)
        {         
        }
    }
}
