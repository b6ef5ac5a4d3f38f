namespace Vision.Persistence
{
	/// <summary>
	/// This enumeration represents Aggregate functions for query
	/// </summary>
	public enum EAggregateFunction
	{
		/// <summary>
		/// For count query
		/// </summary>
		Count,
		/// <summary>
		/// For sum query
		/// </summary>
		Sum,
		/// <summary>
		/// For maximum query
		/// </summary>
		Maximum,
		/// <summary>
		/// For average query
		/// </summary>
		Average,
		/// <summary>
		/// For minimun query
		/// </summary>
		Minimum,
		/// <summary>
		/// For no aggregate query
		/// </summary>
		None
	}
}
