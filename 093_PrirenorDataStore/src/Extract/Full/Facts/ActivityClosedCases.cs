/*
 * Loads FactActivityClosedCases from a staging table. ExtractData recreates the
 * GetUserIdFromWorkItem and GetDimProcessId functions, rebuilds and fills
 * StageActivitiesClosedCases, then empties the fact table and copies the staged rows into it. The
 * functions come first, then the stage table that the final INSERT reads.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Full.Functions;
using Prirenor.DataStore.Extract.Full.StageTables;

namespace Prirenor.DataStore.Extract.Full.Facts
{
    internal class ActivityClosedCases : FactBase, IFact, IExtractData
    {
        #region Constants

        protected override string FactName
        {
            get { return "FactActivityClosedCases"; }
        }

        #endregion

        #region Methods

        private string GetFillFact()
        {
            // SELECT * with no column list relies on the stage table's columns matching the fact
            // table's order.
            return string.Format(@"INSERT INTO {0}
                    SELECT *
                           FROM StageActivitiesClosedCases
    ", FactName);
        }

        private void PrepareFunctions(CConfiguration source, CConfiguration target)
        {
            IFunction getUserIdFromWorkItemFunction = new GetUserIdFromWorkItem();
            IFunction getDimProcessIdFunction = new GetDimProcessId();

            getUserIdFromWorkItemFunction.RecreateFunction(source, target);
            getDimProcessIdFunction.RecreateFunction(target, source);
        }

        private void PrepareStageTable(CConfiguration source, CConfiguration target)
        {
            IStageTable activitiesClosedCases = new ActivitiesClosedCases();

            activitiesClosedCases.DeleteStageTable(target);
            activitiesClosedCases.CreateStageTable(target);
            activitiesClosedCases.FillStageTable(source, target);
        }

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            PrepareFunctions(source, target);
            PrepareStageTable(source, target);
            FillFact(source, target);
        }

        public void FillFact(CConfiguration source, CConfiguration target)
        {
            // Constraints are switched off only around the truncate and back on before the insert.
            // If the insert fails, the fact table is left empty.
            DisableConstraints(target);
            TruncateTable(target);
            EnableConstraints(target);
            ExecuteSingleQuery(target, GetFillFact());
        }

        public void PostProcess(CConfiguration target)
        {
        }

        #endregion
    }
}
