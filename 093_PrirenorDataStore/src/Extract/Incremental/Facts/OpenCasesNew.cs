/*
 * Appends every row of the target's NewCase staging table to FactOpenCase with one insert.
 * ExtractData calls FillFact, and PostProcess is empty. When the temporal OpenCasesNew stage last
 * rebuilt NewCase, these rows are the cases whose BACaseDS state is 'new'.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Incremental.Facts;

namespace Prirenor.DataStore.Extract.Incremental.Facts
{
    internal class OpenCasesNew : FactBase, IFact, IExtractData
    {

        private string FillFactScript()
        {
            // The column list puts IdSolutionDate before IdEstimatedSolutionDate, while the select
            // reads estimatedsolutiondate before solutiondate. Since mapping is by position,
            // IdSolutionDate receives nc.estimatedsolutiondate and IdEstimatedSolutionDate
            // receives nc.solutiondate. Id and IdCase both take idCase.
            return $@"insert into {FactName}  
                            (  
                                Id,  
                                IdCase,  
                                IdCreationDate,  
                                IdSolutionDate,  
                                IdEstimatedSolutionDate,  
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

        protected override string FactName => "FactOpenCase";

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            FillFact(source,target);
        }

        public void PostProcess(CConfiguration target)
        {
           
        }

        public void FillFact(CConfiguration source, CConfiguration target)
        {
            // Only this insert runs, so NewCase must be filled beforehand.
            ExecuteSingleQuery(target, FillFactScript());
        }
    }
}
