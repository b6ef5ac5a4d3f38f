namespace PrireNor.Defs.WFES {
    /// <summary>
    /// Status of a process
    /// </summary>
    public enum EProcessStatus {
        /// <summary>
        /// Open case
        /// </summary>
        Open = 1,
        /// <summary>
        /// Closed case
        /// </summary>
        Closed = 2
    }
}
