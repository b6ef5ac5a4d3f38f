using PrireNor.PAL.XPath.Parser;
namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Summary description for OrExpression.
	/// </summary>
	public class OrExpression: AbstractXPathExpression
	{
		private bool leftElement;
		private bool rightElement;

		/// <summary>
		/// Combines boolean expressions returning a boolean expression element
		/// </summary>
		/// <param name="leftElement"></param>
		/// <param name="rightElement"></param>
		public OrExpression(bool leftElement,
			bool rightElement): base()
		{
			this.leftElement = leftElement;
			this.rightElement = rightElement;
		}

		public override object eval()
		{
			return(leftElement || rightElement);
		}
	}
}
