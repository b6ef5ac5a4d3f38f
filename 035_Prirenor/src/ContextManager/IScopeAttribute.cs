namespace PrireNor.ContextManager
{
	/// <summary>
	/// A scope attribute as AbstractProcessScope hands it out (ScopeAttribute implements it).
	/// Written from its callers: the type was not in the tree.
	/// </summary>
	public interface IScopeAttribute
	{
		object getOValue();

		EAttributeStatus getStatus();
	}
}
