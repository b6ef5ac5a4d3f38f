/*
 * Simple is 0, so an unset CustomType defaults to Simple rather than EntityInstance.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities
{
    public enum CustomType
    {
        Simple = 0,
        EntityInstance = 1
    }
}
