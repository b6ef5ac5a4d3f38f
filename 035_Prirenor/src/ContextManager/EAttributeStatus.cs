namespace PrireNor.ContextManager
{
	/// <summary>
	/// Change state of a scope attribute; serialized as its int value.
	/// Written from its callers: the type was not in the tree.
	/// </summary>
	public enum EAttributeStatus
	{
		NOTCHANGED = 0,
		MODIFIED = 1
	}
}
