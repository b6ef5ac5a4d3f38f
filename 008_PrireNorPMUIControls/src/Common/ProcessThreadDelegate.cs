using PrireNor.PM.BusinessEntities.Interfaces;

namespace PrireNor.PM.UI.Controls.Common
{
    /// <summary>
    /// Defines a process run on a thread that reports its progress.
    /// </summary>
    /// <param name="tracker">The progress tracker.</param>
    public delegate void ProcessThreadDelegate(IProgressTracker tracker);
}
