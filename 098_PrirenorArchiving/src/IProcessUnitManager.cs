namespace Prirenor.Archiving
{
    /// <summary>
    /// Manages a given process unit running in its own thread
    /// </summary>
    /// <typeparam name="TProcessService"></typeparam>
    internal interface IProcessUnitManager<in TProcessService>
        where TProcessService : IProcessUnit
    {
        /// <summary>
        /// Reports whether a unit is currently being processed, so callers can wait before adding
        /// or stopping.
        /// </summary>
        bool IsInProcess();

        /// <summary>
        /// Returns false when the unit is not accepted.
        /// </summary>
        bool Add(TProcessService processUnit);

        void StartProcess();

        void StopProcess();

        void CancelProcess();

        bool IsAlive();
    }
}
