using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq.Expressions;
using System.Text;
using System.Linq;

namespace Prirenor.DependencyInjector
{
    internal class ReflectionUtil
    {
        public static TAttribute GetCustomAttribute<TAttribute>(Type type) where TAttribute : Attribute =>
            GetCustomAttribute<TAttribute, Type>(type);

        public static TAttribute GetCustomAttribute<TAttribute, TMemberInfo>(TMemberInfo memberInfo)
            where TAttribute : Attribute where TMemberInfo : MemberInfo
        {
            // Inherited attributes are not searched, so a base class marking does not apply to
            // subclasses.
            var attributes = memberInfo.GetCustomAttributes(typeof(TAttribute), false);

            var attributesCount = attributes.Length;

            if (attributesCount == 0)
            {
                // Returns null when absent, since TAttribute is a reference type.
                return default;
            }

            if (attributesCount == 1)
            {
                return (TAttribute)attributes[0];
            }

            throw new Exception("Multiple attributes found when only one is expected.");
        }

        /// <summary>
        /// Gets all types in a namespace inside an Assembly
        /// </summary>
        /// <param name="assembly">assembly</param>
        /// <param name="nameSpace">namespace</param>
        public static List<Type> GetTypesInNamespace(Assembly assembly, string nameSpace)
        {
            try
            {
                var types = new List<Type>(assembly.GetTypes());
                return types.FindAll(
                    t =>
                        t.Namespace != null &&
                        (string.Equals(t.Namespace, nameSpace, StringComparison.InvariantCulture) ||
                         t.Namespace.StartsWith(nameSpace + ".", StringComparison.InvariantCulture)));
            }
            catch (ReflectionTypeLoadException ex)
            {
                // The loader exceptions are folded into the message because the outer exception
                // alone does not say which dependency failed to load.
                throw new Exception($"Error loading types in Assembly '{assembly.FullName}', Namespace '{nameSpace}'. {GetLoaderExceptionsErrors(ex)}", ex);
            }
        }

        /// <summary>
        /// Returns a list with all implemented interfaces from <paramref name="type"/>
        /// </summary>
        public static List<Type> GetInterfaces(Type type, bool includeInherited, bool includeInheritedFromInterfaces)
        {
            var interfaces = new List<Type>(type.GetInterfaces());

            // Interfaces already implemented by the base class are dropped, leaving only those
            // this type adds.
            if (!includeInherited && type.BaseType != null)
            {
                var baseInterfaces = new List<Type>(type.BaseType.GetInterfaces());

                interfaces.RemoveAll(i => baseInterfaces.Contains(i));
            }

            if (!includeInheritedFromInterfaces && interfaces.Count > 0)
            {
                var inheritedFrominterfaces = new List<Type>();

                interfaces.ForEach(i => inheritedFrominterfaces.AddRange(i.GetInterfaces()));

                // Interfaces that another listed interface already extends are dropped, keeping
                // only the most derived ones.
                interfaces.RemoveAll(i => inheritedFrominterfaces.Contains(i));
            }

            return interfaces;
        }

        /// <summary>
        /// Error reader
        /// </summary>
        static string GetLoaderExceptionsErrors(ReflectionTypeLoadException ex)
        {
            var builder = new StringBuilder();
            foreach (var inner in ex.LoaderExceptions)
            {
                builder.AppendLine(inner.Message);
                var inner2 = inner as System.IO.FileNotFoundException;
                // Fusion logs are present only when assembly binding logging is enabled.
                if (inner2 != null && !string.IsNullOrEmpty(inner2.FusionLog))
                {
                    builder.AppendLine("Fusion Log:");
                    builder.AppendLine(inner2.FusionLog);
                }
                builder.AppendLine();
            }

            return builder.ToString();
        }
    }
}
