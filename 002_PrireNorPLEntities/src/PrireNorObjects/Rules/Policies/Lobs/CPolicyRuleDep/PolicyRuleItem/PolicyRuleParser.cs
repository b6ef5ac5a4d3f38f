/*
 * Turns a policy rule value object back into the XML text that Model.LoadRule reads. The root
 * holds the conditions element, which carries the combining operator as an attribute, then the
 * statements element, then an else element only when else statements exist. Each item is written
 * by a parser that the factories choose from the item's own type value, so each item's markup
 * comes from that parser.
 */
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Parsers;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem
{
    class PolicyRuleParser
    {
        public static string BuildXmlCode(CPolicyRuleDepVO rule)
        {
            string xml = "<policyRule>";

            //Conditions outer tag
            xml += "<conditions operator=\"" + rule.ConditionsOperator + "\">";
            foreach (IConditionItem condition in rule.Conditions)
            {
                IConditionParser conditionParser = ConditionParserFactory.CreateParser(condition.ConditionTypeValue);
                xml += conditionParser.getXML(condition);
            }
            xml += "</conditions>";

            // Execution Statements
            xml += "<executionStatements>";
            foreach (IExecutionStatementItem executionStatement in rule.ExecutionStatements)
            {
                IExecutionStatementParser executionStatementParser = ExecutionStatementParserFactory.createExecutionStatement(executionStatement.TypeExecutionStatementValue);
                xml += executionStatementParser.getXML(executionStatement);
            }
            xml += "</executionStatements>";

            // An else element is written only for a non-null, non-empty list. An empty else list
            // is therefore lost on a round trip, and a fresh Model that loads the result leaves
            // ElseExecutionStatements null.
            if (rule.ElseExecutionStatements != null && rule.ElseExecutionStatements.Count > 0)
            {
                xml += "<else>";
                xml += "<executionStatements>";
                foreach (IExecutionStatementItem executionStatement in rule.ElseExecutionStatements)
                {
                    IExecutionStatementParser executionStatementParser = ExecutionStatementParserFactory.createExecutionStatement(executionStatement.TypeExecutionStatementValue);
                    xml += executionStatementParser.getXML(executionStatement);
                }
                xml += "</executionStatements>";
                xml += "</else>";
            }
            xml += "</policyRule>";

            return xml;
        }
    }
}
