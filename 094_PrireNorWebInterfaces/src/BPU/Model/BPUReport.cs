namespace PrireNor.Web.Interfaces.BPU.Model
{
    /// <summary>
    /// The BPU usage report returned by IBPUReportManager.
    /// </summary>
    public class BPUReport
    {
    }
}
