/*
 * Appends the rows of NewActivities to FactActivityClosedCases, then removes the same cases and
 * work items from the open-case tables. ExtractData calls PostProcess itself after the insert, so
 * the open-case rows are cleared in the same run.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract.Incremental.Facts
{
    internal class ActivityClosedCases: FactBase, IFact, IExtractData
    {
        private string FillFactScript()
        {
            // The select * requires NewActivities and the fact table to have the same column count
            // and order.
            return $@"insert into {FactName} 
                     select 
                               * 
                         from NewActivities  
                     ";
        }

        private string DeleteFromDimOpenCase()
        {
            return "delete from FactOpenCase where Id in ( select idCase from NewCase)";
        }
        private string DeleteFromFactOpenCase()
        {
            return "delete from FactActivityOpenCases where Id in ( select idworkitem from NewActivities)";
        }

        private string DeleteFromFactActivitiesOpenCases()
        {
            return "delete from DimOpenCase where Id in ( select idCase from NewCase)";
        }
   
        protected override string FactName => "FactActivityClosedCases";

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            FillFact(source, target);

            PostProcess(target);
        }

        public void PostProcess(CConfiguration target)
        {
            // Deletes FactOpenCase and DimOpenCase rows whose Id is in NewCase.idCase, and
            // FactActivityOpenCases rows whose Id is in NewActivities.idworkitem.
            ExecuteSingleQuery(target, DeleteFromDimOpenCase());
            ExecuteSingleQuery(target, DeleteFromFactOpenCase());
            ExecuteSingleQuery(target, DeleteFromFactActivitiesOpenCases());

        }

        public void FillFact(CConfiguration source, CConfiguration target)
        {
            ExecuteSingleQuery(target,FillFactScript());
        }
    }
}
