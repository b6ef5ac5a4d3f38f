/*
 * Extension-method forms of the UtilCommons helpers, so callers can write them as calls on a
 * receiver. Each method passes its receiver as the first argument, forwards the other arguments
 * unchanged, and returns UtilCommons' result as is. Any behaviour on null or empty input therefore
 * belongs to UtilCommons.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Prirenor.UtilCommon;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector
{
    /// <summary>
    /// The extension-method forms of the UtilCommons helpers that the injector's builders and
    /// providers call on their receivers (dictionaries, lists, types, expressions).
    /// </summary>
    internal static class UtilCommonsExtensions
    {
        public static Dictionary<TKey, TValue> EnumerableToDictionary<TSource, TKey, TValue>(this IEnumerable<TSource> source, UtilCommons.KeySelectorDelegate<TSource, TKey> keySelector, UtilCommons.ValueSelectorDelegate<TSource, TValue> elementSelector)
        {
            return UtilCommons.EnumerableToDictionary(source, keySelector, elementSelector);
        }

        /// <summary>
        /// This overload takes no value selector, so the dictionary's values are the source
        /// elements themselves.
        /// </summary>
        public static Dictionary<TKey, TSource> EnumerableToDictionary<TSource, TKey>(this IEnumerable<TSource> source, UtilCommons.KeySelectorDelegate<TSource, TKey> keySelector)
        {
            return UtilCommons.EnumerableToDictionary(source, keySelector);
        }

        /// <summary>
        /// The same Attribute constraint as the helper it calls, so the method can only be called
        /// with attribute types.
        /// </summary>
        public static List<TAttribute> GetCustomAttributes<TAttribute>(this Type type) where TAttribute : Attribute
        {
            return UtilCommons.GetCustomAttributes<TAttribute>(type);
        }

        public static List<Type> GetGenericInterfaces(this Type type, Type genericInterfaceDefinition)
        {
            return UtilCommons.GetGenericInterfaces(type, genericInterfaceDefinition);
        }

        public static List<MethodInfo> GetAllInterfaceInheritedMethods(this Type interfaceType)
        {
            return UtilCommons.GetAllInterfaceInheritedMethods(interfaceType);
        }

        /// <summary>
        /// The expression is the receiver, and targetInstance defaults to null and is forwarded as
        /// given.
        /// </summary>
        public static TDelegate MakeGenericDelegate<TDelegate>(this Expression<Action> expression, Type[] genericTypeArguments, object targetInstance = null) where TDelegate : class
        {
            return UtilCommons.MakeGenericDelegate<TDelegate>(expression, genericTypeArguments, targetInstance);
        }
    }
}
