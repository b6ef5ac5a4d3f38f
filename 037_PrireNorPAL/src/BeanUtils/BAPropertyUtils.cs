using System;
using System.Collections;
using System.Reflection;

using PrireNor.PAL.ExpressionEvaluator.Element.Literals;

namespace PrireNor.PAL.BeanUtils
{
    /// <summary>
    /// Static entry point of the property utilities: creates entity instances through the entity
    /// class factory of the entity assembly (BAGeneratedAssembly), maps property names to their
    /// method names and types, and filters collections with the expression evaluator.
    /// </summary>
    public static class BAPropertyUtils
    {
        public static IBaseEntity createEntityInstance(string className)
        {
            return BAGeneratedAssembly.GetBaseEntitiesClassFactory().CreateBaseEntityInstance(className);
        }

        public static IBaseEntity createEntityInstance(string className, long id)
        {
            IBaseEntity entity = createEntityInstance(className);
            entity.setId(id);
            return entity;
        }

        /// <summary>
        /// Ad hoc entities are made by entity guid and instance guid; isFileUpload selects an
        /// upload record.
        /// </summary>
        public static IBaseEntity createEntityInstance(Guid entityGuid, Guid instance, bool isFileUpload)
        {
            return ((IAdhocBEClassFactory)BAGeneratedAssembly.GetBaseEntitiesClassFactory())
                .CreateBaseEntityInstance(entityGuid, instance, isFileUpload);
        }

        public static IGenericBaseEntity createPredefinedEntityInstance(Guid processId, Guid instanceId, string property)
        {
            return (IGenericBaseEntity)((IAdhocBEClassFactory)BAGeneratedAssembly.GetBaseEntitiesClassFactory())
                .CreatePredefinedEntityInstance(processId, instanceId, property);
        }

        /// <summary>
        /// The method (and .NET property) name of an attribute: its first letter in upper case.
        /// </summary>
        public static string getPropertyMethodName(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return propertyName;
            }
            return char.ToUpperInvariant(propertyName[0]) + propertyName.Substring(1);
        }

        /// <summary>
        /// The attribute name of a method (or .NET property) name: its first letter in lower case.
        /// </summary>
        public static string getPropertyAttributeName(string methodName)
        {
            if (string.IsNullOrEmpty(methodName))
            {
                return methodName;
            }
            return char.ToLowerInvariant(methodName[0]) + methodName.Substring(1);
        }

        /// <summary>
        /// The name under which the bean holds an entity manager attribute: the name itself, else
        /// its method form, else its attribute form; the name itself when the bean holds none.
        /// </summary>
        public static string getMappedProperty(object bean, string attributeName)
        {
            IPropertyNavigator navigator = bean as IPropertyNavigator;
            if (navigator == null || navigator.containsAttribute(attributeName))
            {
                return attributeName;
            }
            string methodName = getPropertyMethodName(attributeName);
            if (navigator.containsAttribute(methodName))
            {
                return methodName;
            }
            string propertyAttributeName = getPropertyAttributeName(attributeName);
            return navigator.containsAttribute(propertyAttributeName) ? propertyAttributeName : attributeName;
        }

        /// <summary>
        /// The value of a bean's property; DBNull is given as null.
        /// </summary>
        public static object getProperty(object bean, string name)
        {
            return PropertyUtils.getProperty(bean, name);
        }

        /// <summary>
        /// A new upload record (file or image) for the attribute of the parent entity.
        /// </summary>
        public static object createUploadInstance(object parentEntity, string attributeName)
        {
            return BAPropertyUtilsInternalFactory.BehaviourBAPropertyUtilsFacadeLocator.Service
                .CreateUploadInstance(parentEntity, attributeName);
        }

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC, the form the time stamp attributes keep.
        /// </summary>
        public static long CurrentTimeMillis()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        /// <summary>
        /// A JScript date (milliseconds since 1970-01-01 UTC) as a local .NET DateTime.
        /// </summary>
        public static DateTime DateObject2Net(Microsoft.JScript.DateObject date)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(Microsoft.JScript.DatePrototype.getTime(date)).ToLocalTime();
        }

        /// <summary>
        /// The declared type of a bean's property, found by its method name.
        /// </summary>
        public static Type getPropertyClass(object bean, string name)
        {
            PropertyInfo property = bean.GetType().GetProperty(getPropertyMethodName(name),
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property == null)
            {
                throw new MissingMemberException(bean.GetType().FullName, name);
            }
            return property.PropertyType;
        }

        /// <summary>
        /// The .NET type name of a scope attribute, from its data type; null when it has none.
        /// </summary>
        public static string GetPropertyTypeFromItemDefinition(IScopeItemDefinition itemDefinition)
        {
            return BASupportedPropertyTypes.TypeStringFromEDataType(itemDefinition.getDataType())
                .MatchUnsafe(typeName => typeName, () => null);
        }

        /// <summary>
        /// Names of the bean's public instance properties (what getProperty reads), as 035's
        /// persistence walks them.
        /// </summary>
        public static ArrayList GetPropertyNames(object bean)
        {
            ArrayList names = new ArrayList();
            foreach (PropertyInfo property in bean.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length == 0)
                {
                    names.Add(property.Name);
                }
            }
            return names;
        }

        /// <summary>
        /// Creates an empty entity of the class of the bean's property and sets it there (035 calls it
        /// where an xpath's intermediate entity is missing). ASSUMED: the entity is made by its class
        /// name through the class factory; the flag and the last argument (false, null at every call)
        /// change nothing here.
        /// </summary>
        public static object setDefaultBaseEntity(object bean, string name, bool flag, object extra)
        {
            IBaseEntity entity = createEntityInstance(getPropertyClass(bean, name).Name);
            setPropertyXPath(bean, name, entity);
            return entity;
        }

        /// <summary>
        /// Follows a dotted path from the bean, one attribute per step. A step with a filter
        /// (Items[id = 7]) keeps the items of the list for which the filter is true; a step over a
        /// list reads the attribute of each item. A null on the way gives null.
        /// </summary>
        public static object getPropertyXPath(object bean, string xpath)
        {
            object current = bean;
            PropertyTokenizer tokenizer = new PropertyTokenizer(xpath);
            while (tokenizer.hasMoreTokens() && current != null)
            {
                current = getTokenValue(current, tokenizer.nextToken());
            }
            return current;
        }

        public static object getPropertyForPath(object bean, string xpath)
        {
            return getPropertyXPath(bean, xpath);
        }

        /// <summary>
        /// Sets the attribute named by the last step of the path on the bean the other steps lead to.
        /// </summary>
        public static void setPropertyXPath(object bean, string xpath, object value)
        {
            object parent = bean;
            PropertyTokenizer tokenizer = new PropertyTokenizer(xpath);
            string token = tokenizer.nextToken();
            while (tokenizer.hasMoreTokens())
            {
                parent = getTokenValue(parent, token);
                if (parent == null)
                {
                    throw new BABeanUtilsException("The path leads to a null value: " + xpath);
                }
                token = tokenizer.nextToken();
            }
            PropertyUtils.setProperty(parent, token, value);
        }

        private static object getTokenValue(object bean, string token)
        {
            string filter = null;
            int open = token.IndexOf('[');
            if (open > -1)
            {
                filter = token.Substring(open + 1, token.LastIndexOf(']') - open - 1);
                token = token.Substring(0, open);
            }

            object value;
            ArrayList items = bean as ArrayList;
            if (items != null)
            {
                ArrayList values = new ArrayList();
                foreach (object item in items)
                {
                    object itemValue = item == null ? null : PropertyUtils.getProperty(item, token);
                    if (itemValue is ArrayList)
                    {
                        values.AddRange((ArrayList)itemValue);
                    }
                    else if (itemValue != null)
                    {
                        values.Add(itemValue);
                    }
                }
                value = PrirenorArrayList.CreateWrapper(values);
            }
            else
            {
                value = PropertyUtils.getProperty(bean, token);
            }

            if (filter != null)
            {
                value = PrirenorArrayList.CreateWrapper(filterCollection(getValueAsCollection(value), filter));
            }
            return value;
        }

        /// <summary>
        /// An attribute value as a list: none gives an empty list, a list is wrapped as it is, and a
        /// single value becomes a list of one.
        /// </summary>
        public static PrirenorArrayList getValueAsCollection(object value)
        {
            if (value == null)
            {
                return PrirenorArrayList.CreateEmptyArray();
            }
            if (value is PrirenorArrayList)
            {
                return (PrirenorArrayList)value;
            }
            if (value is ICollection)
            {
                return PrirenorArrayList.CreateWrapper(new ArrayList((ICollection)value));
            }
            PrirenorArrayList result = PrirenorArrayList.CreateEmptyArray();
            result.Add(value);
            return result;
        }

        /// <summary>
        /// Keeps the items of the collection for which the filter expression is true. Each variable
        /// of the expression takes the value of the item's attribute of that name.
        /// </summary>
        public static ArrayList filterCollection(ICollection collection, string filter)
        {
            ArrayList result = new ArrayList();
            foreach (object item in collection)
            {
                ExpressionEvaluator.ExpressionEvaluator evaluator = new ExpressionEvaluator.ExpressionEvaluator();
                evaluator.parseExpression(filter);
                foreach (VariableLiteral variable in evaluator.getVariableLiterals())
                {
                    variable.setInternalValue(((IXPathable)item).getXPath(variable.getName()));
                }
                if (true.Equals(evaluator.evalExpression()))
                {
                    result.Add(item);
                }
            }
            return result;
        }
    }
}
