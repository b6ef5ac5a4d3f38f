namespace PrireNor.Defs
{
	/// <summary>
	/// The values are fixed state codes stored in the database, which is why they are not in
	/// sequence. Do not renumber them.
	/// </summary>
	public enum QueryCaseState : long
	{
		/// <summary>
		/// Zero applies no state filter.
		/// </summary>
		ALL=0L,
		/// <summary>
		/// Code for running cases.
		/// </summary>
		Running=2L,
		/// <summary>
		/// Code for completed cases.
		/// </summary>
		Completed=5L,
		/// <summary>
		/// Code for aborted cases.
		/// </summary>
		Aborted=4L,
		// Names the query engine (096) compares the submitted case state with (CCasesQueryProcessor)
		Open=100L,
		Closed=101L,
		All=102L
	}
}
