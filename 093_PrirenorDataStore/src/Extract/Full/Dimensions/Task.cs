/*
 * Fills DimTask in two steps: it rebuilds the StageTask table from source through the stage-table
 * class Full.StageTables.Task, then copies that table whole with INSERT ... SELECT *.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Full.StageTables;


namespace Prirenor.DataStore.Extract.Full.Dimensions
{
    internal class Task : DimensionBase, IDimension, IExtractData
    {
        #region Constants

        protected override string DimName
        {
            get { return "DimTask"; }
        }

        #endregion

        #region Methods

        private string FillDimTask()
        {
            // SELECT * with no column list needs StageTask's columns to be in DimTask's order.
            return string
                .Format(@"INSERT INTO DimTask SELECT * FROM   StageTask");
        }

        private void PrepareStageTable(CConfiguration source, CConfiguration target)
        {
            // The steps run in order (delete, create, then fill), so the stage table is removed
            // and rebuilt on target each run and only then loaded from source.
            IStageTable stageTable = new Full.StageTables.Task();

            stageTable.DeleteStageTable(target);
            stageTable.CreateStageTable(target);
            stageTable.FillStageTable(source, target);
        }

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            PrepareStageTable(source, target);
            ExecuteSingleQuery(target, FillDimTask());
        }

        public void PostProcess(CConfiguration target)
        {
        }

        #endregion
    }
}
