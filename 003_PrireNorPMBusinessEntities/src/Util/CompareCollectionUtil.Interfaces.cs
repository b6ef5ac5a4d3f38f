using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace PrireNor.PM.BusinessEntities.Util {
    public static partial class CompareCollectionUtil {

        /// <summary>
        /// Collection interfaces tried in turn, most specific first, with the CollectionUtil method
        /// that compares two collections of that kind and, for generic interfaces, how the element
        /// type is taken from the interface's type arguments.
        /// </summary>
        private static readonly Tuple<Type, string, Func<Type[], Type>>[] CollectionInterfaces = {
            Tuple.Create<Type, string, Func<Type[], Type>>(typeof(IDictionary<,>), "GenericDictionariesAreEqual", arguments => arguments[1]),
            Tuple.Create<Type, string, Func<Type[], Type>>(typeof(IDictionary), "DictionariesAreEqual", null),
            Tuple.Create<Type, string, Func<Type[], Type>>(typeof(IList<>), "GenericListsAreEqual", arguments => arguments[0]),
            Tuple.Create<Type, string, Func<Type[], Type>>(typeof(IList), "ListsAreEqual", null),
            Tuple.Create<Type, string, Func<Type[], Type>>(typeof(ICollection<>), "GenericCollectionsAreEqual", arguments => arguments[0]),
            Tuple.Create<Type, string, Func<Type[], Type>>(typeof(ICollection), "CollectionsAreEqual", null),
            Tuple.Create<Type, string, Func<Type[], Type>>(typeof(IEnumerable<>), "GenericEnumerablesAreEqual", arguments => arguments[0]),
            Tuple.Create<Type, string, Func<Type[], Type>>(typeof(IEnumerable), "EnumerablesAreEqual", null)
        };

        /// <summary>
        /// Finds the first collection interface the type implements (declared by the type itself
        /// when mustImplementCollectionDirectly is set) and the method that compares it. For a
        /// generic interface, the interface and method returned are the open definitions.
        /// </summary>
        private static bool ImplementsInterfaceCollectionDirectlyAux(Type givenType, bool mustImplementCollectionDirectly, out Type collectionInterfaceType, out MethodInfo compareMethod, out Func<Type[], Type> getElementTypeFromGenericArguments) {
            foreach (var candidate in CollectionInterfaces) {
                bool implements = candidate.Item1.IsGenericTypeDefinition
                    ? ReflectionUtil.IsAssignableToGenericTypeDefinition(givenType, candidate.Item1, mustImplementCollectionDirectly)
                    : ReflectionUtil.ImplementsInterface(givenType, candidate.Item1, mustImplementCollectionDirectly);
                if (implements) {
                    collectionInterfaceType = candidate.Item1;
                    compareMethod = typeof(Prirenor.UtilCommon.CollectionUtil).GetMethod(candidate.Item2, BindingFlags.Public | BindingFlags.Static);
                    getElementTypeFromGenericArguments = candidate.Item3;
                    return true;
                }
            }
            collectionInterfaceType = null;
            compareMethod = null;
            getElementTypeFromGenericArguments = null;
            return false;
        }
    }
}
