using Prirenor.Metadata.ProcessEngine.CaseNumbering;
using PrireNor.WFES;

namespace Prirenor.WFES.ProcessEngine.CaseNumber.Configurations
{
    /// <summary>
    /// Builds a case number from its configuration and the work item scope.
    /// </summary>
    public interface ICaseNumberGenerator
    {
        /// <summary>
        /// Gets the case number
        /// </summary>
        /// <param name="caseNumber">The case number configuration</param>
        /// <param name="apiWorkItem">The WorkItem with the scope</param>
        string GenerateCaseNumber(Prirenor.Metadata.ProcessEngine.CaseNumbering.CaseNumber caseNumber, ICAPIWorkItem apiWorkItem);
    }
}
