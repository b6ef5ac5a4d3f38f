/*
 * Holds a single process-wide ITrackingContext, chosen in the static constructor. It is a
 * WebTrackingContext when DiagnosticsSettings.Tracker is exactly "WEB", and a
 * ThreadsTrackingContext otherwise.
 */
namespace Prirenor.Diagnostics.Collector
{
    internal class TrackingContextProvider
    {
        private static ITrackingContext result;

        static TrackingContextProvider()
        { 
            TrackingContextProvider.InitializeProvider();
        }    

        
        /// <summary>
        /// Passing true builds a new context even if one already exists. The comparison with "WEB"
        /// is case-sensitive, so "web" selects the thread tracker.
        /// </summary>
        public static void InitializeProvider(bool forceInitialization = false)
        {
            if (result == null || forceInitialization)
                result = DiagnosticsSettings.Tracker == "WEB" ? (ITrackingContext)new WebTrackingContext() : (ITrackingContext)new ThreadsTrackingContext();
        }

        public static ITrackingContext GetCurrentContext()
        {
            return result;
        }

        public static void CloseRoot()
        {
            if (result != null)
                result.CloseRoot();
        }
    }
}
