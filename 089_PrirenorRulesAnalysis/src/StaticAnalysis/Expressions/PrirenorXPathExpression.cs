/*
 * Captures an XPath expression from the syntax tree: the middle child's leaves are joined into
 * text, the first child supplies the token, and the length comes from the column gap between the
 * first and third children's tokens. Leaves under filter or negated operator nodes are spaced as
 * separate words.
 */
using Prirenor.RulesAnalysis.ASTParsing;
using GOLD;
using System.Text;

namespace Prirenor.RulesAnalysis.StaticAnalysis.Expressions
{
    internal class PrirenorXPathExpression : Expression
    {
        internal string Text { get; private set; }

        internal Token Token { get; private set; }

        internal int Length { get; private set; }

        internal PrirenorXPathExpression(JSNode node)
        {
            Node = node;
            Text = GetXPath(node.ChildNodes[1]);
            Token = node.ChildNodes[0].Token;
            // With the opening token at column 10 and the closing token at column 25, Length is
            // 14, the columns strictly between them.
            Length = node.ChildNodes[2].Token.Position().Column - node.ChildNodes[0].Token.Position().Column - 1;
        }

        private string GetXPath(JSNode node)
        {
            var prevWasOperator = false;

            var sb = new StringBuilder();
            IterateXPath(sb, node, node.NodeType, ref prevWasOperator);

            return sb.ToString(); 
        }

        private void IterateXPath(StringBuilder sb, JSNode node, string parentNodeType, ref bool prevWasOperator)
        {
            if(node.ChildNodes.Count > 0)
            {
                foreach (var child in node.ChildNodes)
                {
                    IterateXPath(sb, child, node.NodeType, ref prevWasOperator);
                }

                return;
            }

            var data = node.Token.Data.ToString();

            // An operator leaf gets a leading space unless the previous leaf was an operator; a
            // following filter-operator leaf drops the previous trailing space, so leaves a then b
            // give ' ab ', while negated-operator leaves give ' a b '.
            if(parentNodeType == "FilterOperator" || parentNodeType == "NegatedOperator")
            {
                if (prevWasOperator)
                {
                    if(parentNodeType == "FilterOperator")
                    {
                        sb.Remove(sb.Length - 1, 1);
                    }
                }
                else
                {
                    sb.Append(" ");
                }

                sb.Append(data).Append(" ");
                prevWasOperator = true;
            }
            else
            {
                sb.Append(data);
                prevWasOperator = false;
            }
        }
    }
}
