/*
 * Builds a query fragment for a dimension path item, from a path level and prefix or from explicit
 * table aliases.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface IPathPartGenerator
    {
        string GetQueryPart(DimensionPathItem item, int pathLevel, string aliasPrefix);

        string GetQueryPart(DimensionPathItem item, string sourceTableAlias, string targetTableAlias);
    }
}
