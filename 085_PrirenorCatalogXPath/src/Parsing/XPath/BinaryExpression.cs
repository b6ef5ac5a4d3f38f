namespace Prirenor.Catalog.XPath.Parsing.XPath
{
	/// <summary>
	/// Defines a binary expression able to be evaluated
	/// </summary>
	public class BinaryExpression : PrireNor.PAL.XPath.Parser.AbstractXPathExpression
	{
		/// <summary>
		/// Defines the functions name
		/// </summary>
		private string functionname = string.Empty;

		/// <summary>
		/// Defines the first parameter
		/// </summary>
		private string parameter1 = string.Empty;

		/// <summary>
		/// Defines the second parameter
		/// </summary>
		private string parameter2 = string.Empty;

		/// <summary>
		/// Initializes a new instance of the BinaryExpression class
		/// </summary>
		/// <param name="functionName">The function name</param>
		/// <param name="param1">The first parameter</param>
		/// <param name="param2">The second parameter</param>
		public BinaryExpression(string functionName, string param1, string param2)
		{
			// Arguments are stored as given; a null argument becomes empty text when eval
			// concatenates.
			this.functionname = functionName;
			this.parameter1 = param1;
			this.parameter2 = param2;
		}

		/// <summary>
		/// Evaluates the expression
		/// </summary>
		/// <returns>An object representing the expression evaluation</returns>
		public override object eval()
		{
			// Output is plain text with no quoting or spaces added. For example, ("concat", "a",
			// "b") yields concat(a,b).
			return this.functionname + "(" + this.parameter1 + "," + this.parameter2 + ")";
		}
	}
}
