/*
 * Lists the entity creation, naming and property-type operations that callers reach through the
 * facade, which hands each one on unchanged to the key-selected strategy. GetPropertyType has two
 * overloads: one returns a type name string, the other a BAPropertyType resolved against a given
 * assembly.
 */
using System.Reflection;
using PrireNor.PAL.historylog;

namespace PrireNor.PAL.BeanUtils.BAPropertyUtilsInternalFactory
{
    public interface IBehaviourBAPropertyUtilsFacade
    {
        string GetPropertyClassName(BAPropertyType baPropertyType);
        IBaseEntity CreateEntityInstance(string className);
        object CreateUploadInstance(object parentEntity, string attributeName);
        bool IsValidAssemblyType(Assembly assembly, string typeName);
        BAPropertyType GetPropertyType(object bean, string name, Assembly assembly);
        IBaseEntity CreateEntityInstanceByType(BAPropertyType type);
        AttributeAction GetSetXPathEntityAction(object bean, string propertyName, object value, object oldValue);
        string GetPropertyType(object bean, string name);
        string GetClassName(IBaseEntity entity);
    }
}
