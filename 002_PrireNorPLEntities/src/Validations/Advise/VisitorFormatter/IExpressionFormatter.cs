namespace PrireNor.PL.Entities.Validations.Advise.VisitorFormatter
{
	/// <summary>
	/// Define the contract for any kind of <see cref="IExpressionFormatter"/> expression.
	/// </summary>
	public interface IExpressionFormatter
	{
		/// <summary>
		/// Gets the <see cref="EExpressionType"/> of this instnace.
		/// </summary>
		EExpressionType ExpressionType {get;}

		/// <summary>
		/// Returns a new string with the expression formatted.
		/// </summary>
		string Formartter (string data);
	}
}
