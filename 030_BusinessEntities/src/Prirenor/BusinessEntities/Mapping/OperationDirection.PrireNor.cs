namespace PrireNor.BusinessEntities.Mapping
{
	//Direction of operation; input or output
	public enum OperationDirection
	{
		/// <summary>
		/// Input is 0, so an unset direction reads as Input.
		/// </summary>
		Input = 0,
		Output = 1,
		RestParameters = 2
	}
}
