namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Represents a PrireNor Intermediate Event.
    /// </summary>
    public interface IBASIntermediateEvent
    {
        /// <summary>
        /// Gets or sets Enables or disables notification. Can send the user notification 
        /// or send a case to another user.
        /// </summary>
        bool BANotify { get; set; }

        /// <summary>
        /// Gets or sets Enable or disables Reassign able on case manager. 
        /// Used when case is send to another user and need to stay there.
        /// <br />The default value for ReassignAble is False.
        /// </summary>
        bool BAReassign { get; set; }

        /// <summary>
        /// Gets or sets Associated Help Text link.
        /// <br />The default value for UrlHelp is an empty string.
        /// </summary>
        string BAUrlHelp { get; set; }

        /// <summary>
        /// Gets or sets Associated Help Text (help for user execute the activity).
        /// <br />The default value for HelpText is an empty string.
        /// </summary>
        string BAHelpText { get; set; }

        /// <summary>
        /// Gets or sets Criticality of the task (helps user to involve resources). 
        /// Values from 1 to 5 where 1 is less critical and 5 is very critical.
        /// <br />The default value for Priority is 3.
        /// </summary>        
        int BAPriority { get; set; }

        /// <summary>
        /// Gets or sets Value of the task (helps user to involve resources). 
        /// Values from 0 to 5 where 0 is very low and 5 is very high.
        /// <br />The default value for Cost is 3.
        /// </summary>        
        int BACost { get; set; }

    }
}
