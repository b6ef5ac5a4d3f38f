/*
 * Array operations: remove a relation, with or without its children, or append.
 */
namespace PrireNor.WFES.Util.MapInfoService
{
    internal enum ArrayOperation
    {
        RemoveRelationWithChildren,
        RemoveRelation,
        Append
    }
}
