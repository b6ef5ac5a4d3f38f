namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the subprocess types.
	/// </summary>
    public enum SubProcessType
    {
		/// <summary>
		/// Embedded Sub-Process
		/// </summary>
        Embedded,
		/// <summary>
		/// Reusable Sub-Process
		/// </summary>
        Reusable,
		/// <summary>
		/// Reference (Call Activity) Sub-Process
		/// </summary>
        Reference,
        Abstract,
        EmbeddedSubProcess,
        Transaction,
        ReusableSubProcess,
    }
}
