namespace Prirenor.BusinessEntities.Processes
{
    /// <summary>
    /// Indicates the subtype of the activity.
    /// </summary>
    public enum TaskSubType
    {
        /// <summary>
        /// User Subtype: this subtype of Task is a standard method
        /// to obtain user data by using forms
        /// </summary>
        User = 1,

        /// <summary>
        /// Service Subtype: Task that extracts or generates data
        /// without any interaction with the user
        /// </summary>
        Service = 2,

        /// <summary>
        /// Send subtype: Task that generates an output message
        /// which can imply any interaction with external
        /// systems (i.e. WebServices)
        /// </summary>
        Send = 3,

        /// <summary>
        /// Receive subtype: Task that wait for external notifications
        /// </summary>
        Receive = 4,

        /// <summary>
        /// Script subtype: Task that execute any Business/Update script
        /// </summary>
        Script = 5,

        /// <summary>
        /// Reference subtype: Tasks used as notes or references
        /// </summary>
        Reference = 6,

        /// <summary>
        /// Manual subtype: Tasks with no interaction in the PrireNor context
        /// </summary>
        Manual = 7
    }
}
