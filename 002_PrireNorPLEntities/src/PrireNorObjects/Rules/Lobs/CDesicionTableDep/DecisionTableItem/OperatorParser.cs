/*
 * Writes an operator as an empty <operator> element with its id, its name and its HTML-encoded
 * expression, so tokens such as < and <> stay well-formed in the XML.
 */
using System;
using System.Web;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    [Serializable]
    public class OperatorParser
    {
        public string getXML(OperatorItem oOperator)
        {
            string xmlOperator = "<operator id=\"" + oOperator.Id + "\" name=\"" + oOperator.Name + "\" expression=\"" + HttpUtility.HtmlEncode(oOperator.Expression) + "\"></operator>";
            return xmlOperator;
        }
    }
}
