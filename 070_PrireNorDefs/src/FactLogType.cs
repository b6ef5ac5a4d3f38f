namespace PrireNor.Defs
{
    /// <summary>
    /// Enumerator that describes the fact log type
    /// </summary>
    public enum FactLogType
    {
        /// <summary>
        /// Add new fact
        /// </summary>
        Add = 1,

        /// <summary>
        /// Delete fact
        /// </summary>
        Delete = 3
    }
}
