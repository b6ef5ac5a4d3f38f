/*
 * Keys that select a property-utils strategy; the facade always uses NonGeneratedEntities.
 */
namespace PrireNor.PAL.BeanUtils.BAPropertyUtilsInternalFactory
{
    public enum BehaviourBAPropertyUtilsType
    {
        GeneratedEntities = 0,
        NonGeneratedEntities = 1,
    }
}
