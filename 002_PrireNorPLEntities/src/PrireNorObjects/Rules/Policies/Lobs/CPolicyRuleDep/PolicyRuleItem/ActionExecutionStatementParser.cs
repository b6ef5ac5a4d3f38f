/*
 * Turns an action execution statement into XML text. getXML accepts only an
 * ActionExecutionStatement. It wraps the FunctionParser output for the statement's function in an
 * executionStatement element whose executionStatementType is "2".
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem
{
    public class ActionExecutionStatementParser : IExecutionStatementParser
    {
        public string getXML(IExecutionStatementItem executionStatement)
        {
            // A null argument throws ArgumentNullException, and any other statement type throws
            // InvalidCastException.
            if (executionStatement == null)
                throw new ArgumentNullException("executionStatement is null");

            ActionExecutionStatement aes = executionStatement as ActionExecutionStatement;

            if (aes == null)
                throw new InvalidCastException("Must be actionexecutionStatement");

            // Built by string concatenation. The function XML is inserted exactly as
            // FunctionParser returns it, with no escaping added here.
            string xmlResult = "<executionStatement executionStatementType=\"2\">";
            FunctionParser parser = new FunctionParser();
            xmlResult += parser.getXML(aes.Function);
            xmlResult += "</executionStatement>";
            return xmlResult;

        }
    }
}
