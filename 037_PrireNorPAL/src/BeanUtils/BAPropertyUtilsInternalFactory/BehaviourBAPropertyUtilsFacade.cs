/*
 * Forwards entity and property helper calls to a strategy chosen by key. Each method asks the
 * injected factory for the strategy on every call, passing the same fixed key, and returns the
 * strategy's result unchanged. The facade itself keeps no state apart from that key and the
 * factory, and it is registered with one instance per dependency. The locator class at the end
 * exposes the facade interface through the injection library's lazy global component type.
 */
using System.Reflection;
using Prirenor.Injection.Attributes;
using PrireNor.PAL.historylog;
using PAL.BeanUtils.BAPropertyUtilsInternalFactory;

namespace PrireNor.PAL.BeanUtils.BAPropertyUtilsInternalFactory
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    class BehaviourBAPropertyUtilsFacade : IBehaviourBAPropertyUtilsFacade
    {
        /// <summary>
        /// Readonly and set at construction, so every call resolves the NonGeneratedEntities
        /// strategy; nothing in this class switches to GeneratedEntities.
        /// </summary>
        private readonly BehaviourBAPropertyUtilsType _behaviourType = BehaviourBAPropertyUtilsType.NonGeneratedEntities;
        private IBehaviourBAPropertyUtilsFactory _behaviourBAPropertyUtilsFactory;

        public BehaviourBAPropertyUtilsFacade(IBehaviourBAPropertyUtilsFactory behaviourBAPropertyUtilsFactory)
        {
            _behaviourBAPropertyUtilsFactory = behaviourBAPropertyUtilsFactory;
        }

        public IBaseEntity CreateEntityInstance(string className)
        {
            // The strategy is looked up again on each call instead of being cached, so any
            // lifetime rules of the factory apply per call.
            return _behaviourBAPropertyUtilsFactory.GetInstance(_behaviourType).CreateEntityInstance(className);
        }

        public IBaseEntity CreateEntityInstanceByType(BAPropertyType type)
        {
            return _behaviourBAPropertyUtilsFactory.GetInstance(_behaviourType).CreateEntityInstanceByType(type);
        }

        public object CreateUploadInstance(object parentEntity, string attributeName)
        {
            return _behaviourBAPropertyUtilsFactory.GetInstance(_behaviourType).CreateUploadInstance(parentEntity, attributeName);
        }

        public string GetClassName(IBaseEntity entity)
        {
            return _behaviourBAPropertyUtilsFactory.GetInstance(_behaviourType).GetClassName(entity);
        }

        public string GetPropertyClassName(BAPropertyType baPropertyType)
        {
            return _behaviourBAPropertyUtilsFactory.GetInstance(_behaviourType).GetPropertyClassName(baPropertyType);
        }

        public string GetPropertyType(object bean, string name)
        {
            return _behaviourBAPropertyUtilsFactory.GetInstance(_behaviourType).GetPropertyType(bean, name);
        }

        public BAPropertyType GetPropertyType(object bean, string name,Assembly assembly)
        {
            return _behaviourBAPropertyUtilsFactory.GetInstance(_behaviourType).GetPropertyType(bean, name, assembly);
        }

        public AttributeAction GetSetXPathEntityAction(object bean, string propertyName, object value, object oldValue)
        {
            return _behaviourBAPropertyUtilsFactory.GetInstance(_behaviourType)
                .GetSetXPathEntityAction(bean,propertyName,value,oldValue);
        }

        public bool IsValidAssemblyType(Assembly assembly, string typeName)
        {
            return _behaviourBAPropertyUtilsFactory.GetInstance(_behaviourType).IsValidAssemblyType(assembly, typeName);
        }
    }

    /// <summary>
    /// Has no body of its own; all of its behaviour comes from the generic base type for the facade
    /// interface.
    /// </summary>
    public class BehaviourBAPropertyUtilsFacadeLocator : Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IBehaviourBAPropertyUtilsFacade>
    {
    }
}
