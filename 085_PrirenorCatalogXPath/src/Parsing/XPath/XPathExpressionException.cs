/*
 * Carries the unresolved name in Xpath next to the message; XPathExpressionEvaluator.ProcessName
 * throws it when a name matches nothing.
 */
using System;

namespace Prirenor.Catalog.XPath.Parsing.XPath
{
	public class XPathExpressionException : Exception
	{
		private string _xpath;

		public string Xpath
		{
			get { return _xpath; }
			set { _xpath = value; }
		}

		public XPathExpressionException(string message, string xpath)
			: base(message)
		{
			_xpath = xpath;
		}
	}
}
