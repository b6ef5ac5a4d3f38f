using Prirenor.MD.BusinessEntities;
using Prirenor.Settings;

namespace PrireNor.WFES
{    
    /// <summary>
    /// Provides context static methods for the WFES.
    /// </summary>
    internal abstract class WFEExecutionContext
    {
        /// <summary>
        /// Indicates if the WFE execution is performing in a scheduled service.
        /// </summary>
        internal static bool IsProcessingOnScheduler
        {
            get
            {
                // Compares only the process-wide application context setting, so any other context
                // value, including an unset one, reports false.
                return CAppSettings.PrireNorApplicationContext == ePrireNorApplication.Scheduler;
            }
        }
    }
}
