/*
 * Callback type that is handed an AdviseDictionary of advises to show.
 */
namespace Prirenor.MD.Deployment.Advise
{
    public delegate void ShowAdviseReportDelegate(AdviseDictionary adviseList);
}
