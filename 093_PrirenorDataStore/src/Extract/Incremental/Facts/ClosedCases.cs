/*
 * Appends every row of the target's NewCase staging table to FactClosedCase with one insert.
 * ExtractData just calls FillFact, and PostProcess does nothing. It reads NewCase as left by
 * whichever stage last rebuilt that table.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Incremental;

namespace Prirenor.DataStore.Extract.Incremental.Facts
{
    internal class ClosedCases : FactBase, IFact, IExtractData
    {

        private string FillFactScript()
        {
            // Values go to the column list by position. Id and IdCase both take idCase, and the
            // three date keys fill IdCreationDate, IdEstimatedSolutionDate and IdSolutionDate.
            // idUser becomes IdCreatorUser and durationHours goes to DurationHour. There is no
            // filter, so each NewCase row adds one fact row.
            return $@"insert into {FactName}  
                            (  
                                Id,  
                                IdCase,  
                                IdCreationDate,  
                                IdEstimatedSolutionDate,  
                                IdSolutionDate,  
                                IdCreatorUser,  
                                IdProcess,  
                                DurationMinutes,  
                                DurationHour,  
                                DurationDays,  
                                DurationDaysSquared,
                                RadNumber
                            ) 
                    select  
                                nc.idCase,  
                                nc.idCase,  
                                nc.creationdate,  
                                nc.estimatedsolutiondate,  
                                nc.solutiondate,  
                                nc.idUser,  
                                nc.processId,  
                                nc.durationMinutes,  
                                nc.durationHours,  
                                nc.durationDays,  
                                nc.durationsquared,
                                nc.radNumber
                        from NewCase nc 
                      ";
        }

        protected override string FactName => "FactClosedCase";

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            FillFact(source,target);
        }

        public void PostProcess(CConfiguration target)
        {
           
        }

        public void FillFact(CConfiguration source, CConfiguration target)
        {
            // Nothing is staged here, so NewCase must already hold the cases to load.
            ExecuteSingleQuery(target, FillFactScript());
        }
    }
}
