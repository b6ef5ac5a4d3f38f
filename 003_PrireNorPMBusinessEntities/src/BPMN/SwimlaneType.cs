namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the possible swimlane types.
	/// </summary>
    public enum SwimlaneType
    {
		/// <summary>
		/// Pool.
		/// </summary>
        Pool,
		/// <summary>
		/// Lane.
		/// </summary>
        Lane,
		/// <summary>
		/// Milestone.
		/// </summary>
        Milestone
    }
}
