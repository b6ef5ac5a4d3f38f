namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Specifies the test time value.
	/// </summary>
	public enum TestTime
	{
		/// <summary>
		/// Test before.
		/// </summary>
		Before,
		/// <summary>
		/// Test after.
		/// </summary>
		After,
		POSTTEST,
		PRETEST,
	}
}
