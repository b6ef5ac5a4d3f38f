/*
 * Copies each row of the target's NewCase table into FactClosedCase through one insert, with no
 * staging of its own. ExtractData only calls FillFact, and PostProcess is empty. When
 * NewClosedCases was the last stage to rebuild NewCase, these rows are the cases in state
 * 'newClosed'.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Incremental.Facts;
using Prirenor.DataStore.Extract.Incremental;

namespace Prirenor.DataStore.Extract.Incremental.Facts
{
    internal class ClosedCasesNew : FactBase, IFact, IExtractData
    {

        private string FillFactScript()
        {
            // The mapping is positional: idCase fills both Id and IdCase, and idUser becomes
            // IdCreatorUser. processId becomes IdProcess and durationsquared becomes
            // DurationDaysSquared. A NULL date key in NewCase stays NULL in the fact.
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
            // Delegates to FillFact, so the fact insert is the only statement executed.
            FillFact(source,target);
        }

        public void PostProcess(CConfiguration target)
        {
           
        }

        public void FillFact(CConfiguration source, CConfiguration target)
        {
            ExecuteSingleQuery(target, FillFactScript());
        }
    }
}
