namespace PrireNor.WFES
{
    /// <summary>
    /// Columns CLogger reads from the tables 048's CLoggerDA returns (case users, work item stack).
    /// </summary>
    internal static class LogConstants
    {
        /// <summary>getCaseUsers: the user id.</summary>
        internal const string COLIDUSER = "idUser";
        /// <summary>getLastEntryInWorkItemStack: the stack counter.</summary>
        internal const string COLWISCOUNTER = "counter";
    }
}
