namespace PrireNor.ContextManager
{
	/// <summary>
	/// Change state of a scope attribute; serialized as its int value.
	/// </summary>
	public enum EAttributeStatus
	{
		NOTCHANGED = 0,
		MODIFIED = 1
	}
}
