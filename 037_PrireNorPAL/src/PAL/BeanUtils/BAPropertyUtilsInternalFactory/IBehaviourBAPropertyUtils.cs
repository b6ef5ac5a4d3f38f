/*
 * Contract for reflection-based property helpers: resolving property types and class names,
 * creating entity or upload instances, checking whether an assembly holds a type, and building the
 * attribute action for an XPath set.
 */
using System.Reflection;
using PrireNor.PAL;
using PrireNor.PAL.historylog;

namespace PAL.BeanUtils.BAPropertyUtilsInternalFactory
{
    /// <summary>
    /// Interface of the BAPropertyUtilsInternal Behaviour
    /// </summary>
    public interface IBehaviourBAPropertyUtils
    {
        string GetPropertyClassName(PrireNor.PAL.BeanUtils.BAPropertyUtilsInternalFactory.BAPropertyType propertyType);
        IBaseEntity CreateEntityInstance(string className);
        object CreateUploadInstance(object parentEntity, string attributeName);
        bool IsValidAssemblyType(Assembly assembly, string typeName);
        PrireNor.PAL.BeanUtils.BAPropertyUtilsInternalFactory.BAPropertyType GetPropertyType(object bean, string name, Assembly assembly);
        /// <summary>
        /// Counterpart of CreateEntityInstance that starts from a resolved property type instead of
        /// a class name.
        /// </summary>
        IBaseEntity CreateEntityInstanceByType(PrireNor.PAL.BeanUtils.BAPropertyUtilsInternalFactory.BAPropertyType type);
        AttributeAction GetSetXPathEntityAction(object bean, string propertyName, object value, object oldValue);
        /// <summary>
        /// Overload without an assembly that returns the property type as a string rather than a
        /// BAPropertyType.
        /// </summary>
        string GetPropertyType(object bean, string name);
        string GetClassName(IBaseEntity entity);
    }
}
