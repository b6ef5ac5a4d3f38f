/*
 * Names the two fact log operations, Add (1) and Delete (2).
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Constant
{
    public enum FactLogOperationTypeDefinition
    {
        Add = 1,
        Delete = 2
    }
}
