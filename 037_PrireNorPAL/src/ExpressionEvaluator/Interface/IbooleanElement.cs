namespace PrireNor.PAL.ExpressionEvaluator.Interface
{
	/// <summary>
	/// An expression element that evaluates to a boolean.
	/// </summary>
	public interface IBooleanElement
	{
		/// <summary>
		/// Resolves a boolean expression
		/// </summary>
		/// <returns>True / False</returns>
		bool resolveBoolean();
	} 
}
