/*
 * Expression node for single-operand checks: it holds an XPathValue and an operator name, and eval
 * returns them as a JSON object with the keys "xpath" and "operator" for the browser.
 */
using System;
using PrireNor.PAL.XPath.Parser;
using Prirenor.UtilCommon.JSON;

namespace PrireNor.Render.JQuery.Validations.JsonParser
{
	class UnaryExpression: AbstractXPathExpression
	{
		#region Private attributes
		XPathValue m_xpathValue;
		string m_jQueryOperation;

		#endregion

		#region Public Methods
		public UnaryExpression(string jqueryOperation, Object element1) 
		{
			// The operand must be an XPathValue; any other object, or null, makes construction
			// throw ApplicationException.
			m_xpathValue = element1 as XPathValue;
			if(m_xpathValue == null)
			{
				throw new ApplicationException("Illegal Argument. Binary Expressions requires an xpath value as a first argument");
			}

			m_jQueryOperation = jqueryOperation;
		}
		public override Object eval()
		{
            JSONObject condition = new JSONObject();
            condition.put("xpath", m_xpathValue.Xpath);
            condition.put("operator", m_jQueryOperation);
            return condition;
		}
		#endregion

		
	}
}
