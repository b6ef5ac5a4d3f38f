namespace Prirenor.BusinessEntities.Processes
{
	/// <summary>
	/// Specifies the way the data of a sub-process
	/// is mapped.
	/// </summary>
	public enum SubProcessMappingType
	{
		/// <summary>
		/// None: Any mapping associated with the task
		/// </summary>
		None = 1,

		/// <summary>
		/// Automatic: Automatic mapping allocation
		/// </summary>
		Automatic = 2,

		/// <summary>
		/// Manual: Mapping based on manual rule
		/// </summary>
		Manual = 3
	}
}
