using PrireNor.PAL.XPath.Parser;
namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Combines two boolean expressions with a logical and (the counterpart of OrExpression).
	/// </summary>
	public class AndExpression: AbstractXPathExpression
	{
		private bool leftElement;
		private bool rightElement;

		public AndExpression(bool leftElement,
			bool rightElement): base()
		{
			this.leftElement = leftElement;
			this.rightElement = rightElement;
		}

		public override object eval()
		{
			return(leftElement && rightElement);
		}
	}
}
