/*
 * Appends every row of the target's NewActivities table to FactActivityClosedCases with one
 * insert. ExtractData does only that, and PostProcess does nothing.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Incremental.Facts;
using Prirenor.DataStore.Extract.Incremental.TemporalTables;

namespace Prirenor.DataStore.Extract.Incremental.Facts
{
    internal class ActivityClosedCasesNew: FactBase, IFact, IExtractData
    {
        private string FillFactScript()
        {
            // Reads NewActivities as it stands, so the table must already be filled. Because of
            // the select *, its columns must match the fact's in count and order.
            return $@"insert into {FactName}  select      * from NewActivities";
        }

        private void PrepareData(CConfiguration source, CConfiguration target)
        {
            IStageTable activitiesNew = new ClosedActivitiesNew();
            
            activitiesNew.FillStageTable(source,target);
        }

        protected override string FactName => "FactActivityClosedCases";

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            FillFact(source, target);
        }

        public void PostProcess(CConfiguration target)
        {
        }

        public void FillFact(CConfiguration source, CConfiguration target)
        {
 
            ExecuteSingleQuery(target,FillFactScript());
        }
    }
}
