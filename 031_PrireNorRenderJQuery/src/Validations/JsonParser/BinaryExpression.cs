/*
 * Turns a comparison between an xpath value and a second operand into a JSON object with four
 * keys: the xpath, an operator name, the operand and the operand's kind. The constructor requires
 * an XPathValue first and sorts the second operand into xpath, function or constant. It also
 * removes surrounding single quotes from string operands. eval then writes the four fields.
 */
using Prirenor.UtilCommon.JSON;
using PrireNor.PAL.XPath;
using System;

namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    class BinaryExpression : AbstractXPathExpression
    {
        /// <summary>
        /// Stays "const" unless the second operand is an XPathValue or a Function.
        /// </summary>
        private String m_argumentType = "const";
        private object m_argumentValue;
        private String m_jQueryOperation;
        private XPathValue m_xpathValue;

        public BinaryExpression(String jqueryOperation, Object element1, Object element2)
        {
            m_xpathValue = element1 as XPathValue;
            if (m_xpathValue == null)
                throw new ApplicationException(
                    "Illegal Argument. Binary Expressions requires an xpath value as a first argument");
            m_argumentValue = element2;
            if (m_argumentValue is XPathValue)
            {
                m_argumentValue = ((XPathValue)m_argumentValue).Xpath;
                m_argumentType = "xpath";
            }
            if (m_argumentValue is Function)
            {
                m_argumentValue = ((Function)m_argumentValue).FunctionName;
                m_argumentType = "function";
            }
            // This check runs after the xpath and function branches. So a function name, or an
            // xpath that is a string, is also passed through removeQuotes when it starts and ends
            // with a single quote.
            if (m_argumentValue is String)
            {
                var constant = (String)m_argumentValue;
                if (constant.StartsWith("'") && constant.EndsWith("'"))
                    m_argumentValue = PrireNor.PAL.XPath.XPathUtil.removeQuotes(constant);
            }
            m_jQueryOperation = jqueryOperation;
        }

        public override object eval()
        {
            var output = new JSONObject();
            output.put("xpath", m_xpathValue.Xpath);
            output.put("operator", m_jQueryOperation);
            output.put("argument", m_argumentValue);
            output.put("argumentType", m_argumentType);
            return output;
        }
    }
}
