namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the process types.
	/// </summary>
    public enum ProcessType
    {
        /// <summary>
        /// None
        /// </summary>
        None,
		/// <summary>
		/// Private (Internal)
		/// </summary>
        Private,
		/// <summary>
		/// Abstract (Public)
		/// </summary>
        Abstract,
        /// <summary>
        /// The root process always has this value
        /// </summary>
        Collaboration,
        Nonexecutable,
        Public,
    }
}
