namespace PrireNor.ContextManager
{
	/// <summary>
	/// A scope attribute as AbstractProcessScope hands it out (ScopeAttribute implements it).
	/// </summary>
	public interface IScopeAttribute
	{
		object getOValue();

		EAttributeStatus getStatus();
	}
}
