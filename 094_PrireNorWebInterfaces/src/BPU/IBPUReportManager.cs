using PrireNor.Web.Interfaces.BPU.Model;
using PrireNor.Defs;

namespace PrireNor.Web.Interfaces.BPU
{
    /// <summary>
    /// Builds the report of entities and activities in the current transaction.
    /// </summary>
    public interface IBPUReportManager
    {
        /// <summary>
        /// Get the BPU report.
        /// </summary>
        /// <param name="credentials">Current user's credential.</param>
        /// <returns>Returns all entities and activities in the current transaction.</returns>
        BPUReport GetReport(ICredential credentials);
    }
}
