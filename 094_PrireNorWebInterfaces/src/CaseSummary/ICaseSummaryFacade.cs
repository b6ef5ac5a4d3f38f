using PrireNor.Defs;
using PrireNor.Web.Interfaces.CaseSummary.Model;

namespace PrireNor.Web.Interfaces.CaseSummary
{
    /// <summary>
    /// Define the logic of the case summary that is a subset of the operations that the case summary report performs.
    /// </summary>
    public interface ICaseSummaryFacade
    {
        /// <summary>
        /// Creates the case report.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="caseNumber">The case number.</param>
        /// <returns></returns>
        CaseSummaryResponse CreateCaseReport(ICredential credential, string caseNumber);
    }
}
