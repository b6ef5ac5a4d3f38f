namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the graphical element types.
	/// </summary>
	public enum GraphicalElementType
	{
		/// <summary>
		/// Flow object.
		/// </summary>
		FlowObject,
		/// <summary>
		/// Artifact.
		/// </summary>
		Artifact,
		/// <summary>
		/// Swimlane.
		/// </summary>
		Swimlane,
		/// <summary>
		/// Connecting object.
		/// </summary>
		ConnectingObject
	}
}
