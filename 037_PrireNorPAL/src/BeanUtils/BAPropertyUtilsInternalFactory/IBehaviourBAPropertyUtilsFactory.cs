using Prirenor.Injection.Factories;
using PAL.BeanUtils.BAPropertyUtilsInternalFactory;

namespace PrireNor.PAL.BeanUtils.BAPropertyUtilsInternalFactory
{
    /// <summary>
    /// Gives the property utilities behaviour for the kind of entities handled.
    /// </summary>
    public interface IBehaviourBAPropertyUtilsFactory : IFactory<BehaviourBAPropertyUtilsType, IBehaviourBAPropertyUtils>
    {
    }
}
