/*
 * Numbers the five report sets, 1 to 5, from Process_BAM to Phase_Analytics.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Constant
{
    public enum ReportSetDefinition
    {
        Process_BAM = 1,
        Task_BAM = 2,
        Process_Analytics = 3,
        Task_Analytics = 4,
        Phase_Analytics = 5
    }

}
