/*
 * Appends every row of the target's NewActivities table to FactActivityOpenCases with one insert.
 * PostProcess does nothing.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Incremental.Facts;
using Prirenor.DataStore.Extract.Incremental.TemporalTables;

namespace Prirenor.DataStore.Extract.Incremental.Facts
{
    internal class ActivityOpenCasesNew: FactBase, IFact, IExtractData
    {
        private string FillFactScript()
        {
            // Because of the select *, the fact table must have the same column count and order as
            // the twelve columns OpenActivitiesNew creates.
            return $@"insert into {FactName} select      * from NewActivities";
        }

        private void PrepareData(CConfiguration source, CConfiguration target)
        {
            IStageTable activitiesNew = new OpenActivitiesNew();
            
            activitiesNew.FillStageTable(source,target);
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

            // No staging runs here, so NewActivities must already be filled, for example by the
            // OpenCasesNew dimension.
            ExecuteSingleQuery(target,FillFactScript());
        }
    }
}
