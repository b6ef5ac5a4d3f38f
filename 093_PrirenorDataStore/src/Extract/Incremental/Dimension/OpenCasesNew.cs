/*
 * Loads the cases whose BACaseDS state is 'new' into DimOpenCase. PrepareData rebuilds NewCase
 * through the temporal OpenCasesNew stage and NewActivities through OpenActivitiesNew. A single
 * insert then copies every NewCase row into the dimension. PostProcess does nothing.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Incremental.Dimension;
using Prirenor.DataStore.Extract.Incremental.TemporalTables;

namespace Prirenor.DataStore.Extract.Incremental.Dimension
{
    internal class OpenCasesNew : DimensionBase, IDimension, IExtractData
    {
        /// <summary>
        /// Both stages drop and recreate their tables. This replaces whatever NewCase and
        /// NewActivities held before, including rows written by the closed-case stages.
        /// </summary>
        private void PrepareData(CConfiguration source, CConfiguration target)
        {
            IStageTable openCasesNew = new Prirenor.DataStore.Extract.Incremental.TemporalTables.OpenCasesNew();

            openCasesNew.FillStageTable(source, target);

            IStageTable openActivitiesNew = new OpenActivitiesNew();

            openActivitiesNew.FillStageTable(source, target);
        }

        private string InsertScript()
        {
            // InternalState is NULL for every row, because the OpenCasesNew stage writes NULL into
            // caseinternalstate.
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

        protected override string DimName => "DimOpenCase";

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            PrepareData(source,target);

            // The insert must come after PrepareData, since it reads NewCase.
            ExecuteSingleQuery(target,InsertScript());
        }

        public void PostProcess(CConfiguration target)
        {         
        }
    }
}
