namespace PrireNor.PM.BusinessEntities.BPMN20
{
	/// <summary>
	/// AbstractTypes, used to get the list of concrete 
	/// tasks type in xCenter
	/// </summary>
	public enum ActivityType
	{
        /// <summary>
        /// Task.
        /// </summary>
        Task,
        /// <summary>
        /// SubProcess.
        /// </summary>
        SubProcess,
        /// <summary>
        /// CallActivity.
        /// </summary>
        CallActivity,
        CallChoreography,
	}
}
