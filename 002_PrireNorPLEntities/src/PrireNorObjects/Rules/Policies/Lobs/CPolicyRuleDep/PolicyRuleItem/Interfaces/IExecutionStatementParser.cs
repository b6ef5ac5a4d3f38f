/*
 * Turns an execution statement item into an XML string through getXML.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem.Interfaces
{
    public interface IExecutionStatementParser
    {        
        string getXML(IExecutionStatementItem executionStatement);
    }
}
