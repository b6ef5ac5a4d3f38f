/*
 * Converts an XPath into an analysis path for a workflow and workflow class, with a flag for
 * attribute-type paths.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface IXpathParser
    {
        XpathParserValue ConvertXPathToAnalysisPath(
            bool attributeTypePath,
            string path,
            int idWorkflow,
            int idWfClass);
    }
}
