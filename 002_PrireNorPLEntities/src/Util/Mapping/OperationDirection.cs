namespace PrireNor.PL.Entities.Util.Mapping
{
	/// <summary>
	/// Specifies the direction of the operation
	/// </summary>
	public enum OperationDirection
	{
		/// <summary>
		/// Input gets the implicit value 0, so it is the default direction.
		/// </summary>
		Input,
		Output
	}
}
