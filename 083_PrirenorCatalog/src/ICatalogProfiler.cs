using Prirenor.Catalog.Entities;
using Newtonsoft.Json.Linq;

namespace Prirenor.Catalog
{
    public interface ICatalogProfiler
    {
        // Starts a new profiler event for the current thread
        CatalogProfilerEventArgs StartEvent(string query);

        /// <summary>
        /// The event passed in should be one that StartEvent returned.
        /// </summary>
        void UpdateEvent(CatalogProfilerEventArgs profilerEvent);

        // Ends a new profiler event for the current thread
        CatalogProfilerEventArgs EndEvent(CatalogProfilerEventArgs profilerEvent, long bytes = 0, bool succeded = true);

        /// <summary>
        /// Returns the event open on the calling thread, because events are tracked per thread.
        /// </summary>
        CatalogProfilerEventArgs GetCurrentProfilerEventInThread();

        /// <summary>
        /// Turns recording of profiler events on or off.
        /// </summary>
        void ToggleEnableRecordingProfiler(bool enabled);
    }
}
