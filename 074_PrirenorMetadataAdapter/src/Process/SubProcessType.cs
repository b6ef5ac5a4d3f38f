namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Only Integrated is explicit (1); StandAlone is 2 and None is 3. None is not the default
    /// value here.
    /// </summary>
    internal enum SubProcessType
    {
        /// <summary>
        /// Defines an integraded subprocess
        /// </summary>
        Integrated = 1,

        /// <summary>
        /// Defines a standalone subprocess
        /// </summary>
        StandAlone,

        /// <summary>
        /// Defines no type of subprocess. This value appears when the element type 
        /// was marked as subprocess, but it isn't integrated nor standalone
        /// </summary>
        None
    }
}
