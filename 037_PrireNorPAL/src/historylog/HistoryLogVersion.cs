namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Enum que contiene los tipos de versiones que existen del history log
    /// </summary>
    public enum HistoryLogVersion
    {
        /// <summary>
        /// The values are explicit integers, and DeserializeActions receives the version as an int.
        /// </summary>
        Version0 = 0,
        Version1 = 1,
        Version2 = 2,
        Version3 = 3,
        Version4 = 4,
        Version5 = 5,
        Version6 = 6
    }

}
