using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.BPU
{
    /// <summary>
    /// Service Locator for BPU Report Manager.
    /// </summary>
    public class BPUReportManagerServiceLocator : GlobalLazyComponentForLegacyCode<IBPUReportManager>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BPUReportManagerServiceLocator"/> class.
        /// </summary>
        public BPUReportManagerServiceLocator()
        {
        }
    }
}
