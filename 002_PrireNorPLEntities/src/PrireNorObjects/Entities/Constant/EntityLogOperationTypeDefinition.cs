/*
 * Numbers the three logged entity operations: Add 1, Update 2, Delete 3.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Constant
{
    public enum EntityLogOperationTypeDefinition
    {
        Add = 1,
        Update = 2,
        Delete = 3
    }
}
