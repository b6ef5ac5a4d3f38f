/*
 * Names three fact relation types, numbered 1 to 3, so the default value 0 matches none of them.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Constant
{
    /// <summary>
    /// Relation types defined
    /// </summary>
    public enum FactRelationTypeDefinition
    {
        Single_Multiple = 1,
        Multiple_Multiple = 2,
        Single_Single = 3
    }
}
