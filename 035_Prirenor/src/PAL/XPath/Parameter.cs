/*
 * Wraps a value so that eval returns its ToString form, which makes numbers and dates reach
 * callers as text.
 */
using PrireNor.PAL.XPath.Parser;
namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Summary description for Parameter.
	/// </summary>
	public class Parameter: AbstractXPathExpression
	{
		private object _element;

		public Parameter(object element)
		{
			_element=element;			
		}

		public override object eval()
		{
			return _element.ToString();
		}
	}
}
