namespace PrireNor.Defs
{
    /// <summary>
    /// Stored as integers; the first ten numbers run in sequence and later states continue from
    /// eleven.
    /// </summary>
    public enum EWorkItemState
    {
        Inactive	        = 1,
        Suspended	        = 2,	
        Active 		        = 3,
        Completed 	        = 4,
        NotAssigned         = 5,
        Assigned 	        = 6,
        Aborted 	        = 7,
        Rollbacked 	        = 8,
        Compensed 	        = 9,
        Exception 	        = 10,

        /// <summary>
        /// These states continue the numbering after Exception, so ten stays the last of the
        /// original set.
        /// </summary>
        AbortedByCompensation = 11,
        CancelledBySubprocessException = 12,
        CancelledByEventBasedException = 13,
        StandBy = 14,

        /// <summary>
        /// Checked by the jQuery renderer (031) beside Aborted.
        /// </summary>
        READY = 15,

        // Work item states the web services (072) test
        Skipped = 16,
        Readed = 17
    }
}
