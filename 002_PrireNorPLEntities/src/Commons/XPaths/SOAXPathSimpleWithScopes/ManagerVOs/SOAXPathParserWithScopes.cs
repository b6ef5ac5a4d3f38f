/*
 * ToAString returns an empty string for any argument, and ParserWithWorkflowScope writes an empty
 * line to the console and returns null without reading its arguments.
 */
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.Commons.XPaths.SOAXPathSimpleWithScopes.VOs;

namespace PrireNor.PL.Entities.Commons.XPaths.SOAXPathSimpleWithScopes.ManagerVOs
{
    public class SOAXPathParserWithScopes
    {
        public string ToAString(SOAXPathWithScopes simpleXPathWithScopes)
        {
            return string.Empty;
        }

        public SOAXPathWithScopes ParserWithWorkflowScope(string xpath, int idContextEntity, int idWorkflow, IPersistenceManager persistenceManager)
        {
            System.Console.WriteLine("");
            return null;
        }
    }
}
