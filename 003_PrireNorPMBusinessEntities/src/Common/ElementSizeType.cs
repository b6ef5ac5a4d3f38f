namespace PrireNor.PM.BusinessEntities.Common
{
	/// <summary>
	/// Contains the element size types.
	/// </summary>
    public enum ElementSizeType
    {
		/// <summary>
		/// Size none.<br/>
		/// The default size will be used.
		/// </summary>
		None,
		/// <summary>
		/// Element size task.
		/// </summary>
        Task,
		/// <summary>
		/// Element size subprocess.
		/// </summary>
		SubProcess,
		/// <summary>
		/// Element size event.
		/// </summary>
        Event,
		/// <summary>
		/// Element size gateway.
		/// </summary>
        Gateway,
		/// <summary>
		/// Element size data object.
		/// </summary>
        DataObject,
		/// <summary>
		/// Element size data store.
		/// </summary>
        DataStore,
		/// <summary>
		/// Element size artifact group.
		/// </summary>
        ArtifactGroup,
		/// <summary>
		/// Element size artifact annotation.
		/// </summary>
        ArtifactAnnotation,
		/// <summary>
		/// Element size artifact formatted text.
		/// </summary>
        ArtifactFormattedText,
		/// <summary>
		/// Element size participant.
		/// </summary>
        Participant
    }
}
