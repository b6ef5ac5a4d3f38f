/*
 * Loads tasks into DimTask. ExtractData rebuilds StageTask through the staging Task class, then
 * copies every staged row into DimTask with one insert. PostProcess does nothing.
 */
using System;
using Prirenor.DA;
using Prirenor.DataStore.Extract.Incremental.Dimension;
using Prirenor.DataStore.Extract.Incremental.StageTables;

namespace Prirenor.DataStore.Extract.Incremental.Dimension
{
 internal class Task : DimensionBase, IDimension, IExtractData
    {
        private string FillDimTask()
        {
            // StageTask holds only rows that differ from DimTask, so this appends new tasks and
            // new versions of changed tasks. tasktypename goes to Type and tasksubtypename to
            // Clasification.
            return @"INSERT INTO DimTask(Id, DisplayName, Name, EstimatedDurationMinutes, EstimatedDurationHours, EstimatedDurationDays, Type, Clasification) SELECT taskid, taskdisplayname, taskname,taskestimateddurationminutes, taskestimateddurationhours, taskestimateddurationdays , tasktypename, tasksubtypename FROM StageTask";
        }

        private void PrepareStageTable(CConfiguration source, CConfiguration target)
        {
            IStageTable task = new Prirenor.DataStore.Extract.Incremental.StageTables.Task();

            // The delete comes first because CreateStageTable does not drop an existing StageTask.
            task.DeleteStageTable(target);

            task.CreateStageTable(target);

            task.FillStageTable(source, target);
        }

        protected override string DimName => "DimTask";

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            PrepareStageTable(source, target);
            
            ExecuteSingleQuery(target, FillDimTask());
        }

        public void PostProcess(CConfiguration target)
        {

        }
    }
}
