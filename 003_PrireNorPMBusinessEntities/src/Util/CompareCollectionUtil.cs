/*
 * Compares two objects as collections of the same runtime type. The generic
 * TryAreEqualAsCollections asks ImplementsInterfaceCollectionDirectlyAux for a collection
 * interface type, a static compare method and an element-type selector, closes that method over
 * the type's generic arguments, builds an element-equality delegate, and invokes the method by
 * reflection. The element delegate is CompareUtil.AreEqualByValue closed over the element type,
 * the caller's comparer unchanged, or the caller's comparer wrapped in CustomElementsComparer to
 * fit a delegate of another element type. AnyCollectionsAreEqual adds reference, null and type
 * checks and throws when the type is not recognized as a collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

using PrireNor.Commons;

using static Prirenor.UtilCommon.CollectionUtil;
using StaticReflection = Prirenor.UtilCommon.StaticReflection;

namespace PrireNor.PM.BusinessEntities.Util {
    /// <summary>
    /// Class to compre linq collections
    /// </summary>
    public static partial class CompareCollectionUtil {

        /// <summary>
        /// Verifies if the collections are equals, checking they belongs to the same type and checkign
        /// their items one by one using the Equals method by default, give a custom comparer to use a different rule
        /// for the collections elements comparison.
        /// </summary>
        /// <param name="collectionA">first collection to compare</param>
        /// <param name="collectionB">second collection to compare</param>
        /// <returns></returns>
        public static bool AnyCollectionsAreEqual(object collectionA, object collectionB) {
            // A null comparer selects by-value element comparison.
            return AnyCollectionsAreEqual(collectionA, collectionB, null);
        }
        public static bool AnyCollectionsAreEqual(object collectionA, object collectionB, EqualComparison<object> areEqualComparer) {
            // Uses T = object, so a comparer is wrapped whenever the element type is not object.
            return AnyCollectionsAreEqual<object>(collectionA, collectionB, areEqualComparer);
        }
        public static bool AnyCollectionsAreEqual<T>(T collectionA, T collectionB) {
            return AnyCollectionsAreEqual(collectionA, collectionB, null);
        }
        /// <summary>
        /// Same reference, including both null, is equal; one null or differing runtime types is
        /// unequal, so a List&lt;int&gt; against an int[] returns false before any element is read.
        /// </summary>
        public static bool AnyCollectionsAreEqual<T>(T collectionA, T collectionB, EqualComparison<T> areEqualComparer) {
            if (ReferenceEquals(collectionA, collectionB)) {
                return true;
            }
            if (collectionA == null || collectionB == null) {
                return false;
            }
            if (collectionA.GetType() != collectionB.GetType()) {
                return false;
            }

            bool areEqual;
            // Passes false for mustImplementCollectionDirectly; the element delegate is rebuilt on
            // every call.
            if (TryAreEqualAsCollections(collectionA, collectionB, collectionA.GetType(), false, areEqualComparer, out areEqual)) {
                return areEqual;
            }
            // Reached only when the type is not recognized as a collection.
            throw new ArgumentException(string.Format("Cannot compare as any collection because {0} is not a collection", collectionA.GetType()));
        }

        public static bool TryAreEqualAsCollections(object objectA, object objectB, Type type, bool mustImplementCollectionDirectly, out bool areEqual) {
            return TryAreEqualAsCollections(objectA, objectB, type, mustImplementCollectionDirectly, null, out areEqual);
        }
        public static bool TryAreEqualAsCollections(object objectA, object objectB, Type type, bool mustImplementCollectionDirectly, EqualComparison<object> areEqualComparer, out bool areEqual) {
            return TryAreEqualAsCollections<object>(objectA, objectB, type, mustImplementCollectionDirectly, areEqualComparer, out areEqual);
        }
        public static bool TryAreEqualAsCollections<T>(object objectA, object objectB, Type type, bool mustImplementCollectionDirectly, out bool areEqual) {
            return TryAreEqualAsCollections<T>(objectA, objectB, type, mustImplementCollectionDirectly, null, out areEqual);
        }
        /// <summary>
        /// Returns false with areEqual false when the type is not recognized as a collection;
        /// otherwise returns true with the comparison result in areEqual.
        /// </summary>
        public static bool TryAreEqualAsCollections<T>(object objectA, object objectB, Type type, bool mustImplementCollectionDirectly, EqualComparison<T> areEqualComparer, out bool areEqual) {
            Type collectionInterfaceType;
            MethodInfo compareMethod;
            Func<Type[], Type> getElementTypeFromGenericArguments;

            if (ImplementsInterfaceCollectionDirectly(type, mustImplementCollectionDirectly, out collectionInterfaceType, out compareMethod, out getElementTypeFromGenericArguments)) {
                Delegate elementsAreEqualComparer = BuildElementsAreEqualComparer<T>(type, collectionInterfaceType, getElementTypeFromGenericArguments, areEqualComparer);

                // Invoked with a null target, as a static method taking both objects and the
                // element delegate; its boxed result is unboxed as bool.
                areEqual = (bool)compareMethod.Invoke(null, new object[] { objectA, objectB, elementsAreEqualComparer });
                return true;
            }
            areEqual = false;
            return false;
        }

        /// <summary>
        /// The element type is picked from the interface's generic arguments by
        /// getElementTypeFromGenericArguments; a non-generic interface compares elements as object.
        /// </summary>
        private static Delegate BuildElementsAreEqualComparer<T>(Type type, Type collectionInterfaceType, Func<Type[], Type> getElementTypeFromGenericArguments, EqualComparison<T> areEqualComparer) {

            Type equalComparisonType;
            if (collectionInterfaceType.IsGenericType) {
                Type[] genericArguments = ReflectionUtil.GetGenericTypeArguments(type, collectionInterfaceType);
                equalComparisonType = getElementTypeFromGenericArguments(genericArguments);
            } else {
                equalComparisonType = typeof(Object);
            }

            // A comparer whose T equals the element type is used as is; otherwise it is wrapped.
            // With T = object and string elements, an EqualComparison<string> is needed, so the
            // object comparer is wrapped.
            if (areEqualComparer == null) {
                return BuildElementsAreEqualByValueComparer(equalComparisonType);
            } else {
                if (equalComparisonType != typeof(T)) {
                    return BuildCustomElementsComparer(equalComparisonType, areEqualComparer);
                } else {
                    return areEqualComparer;
                }
            }
        }

        /// <summary>
        /// Binds AreEqualByValue closed over the element type to an EqualComparison of that type;
        /// the lambda only identifies the method and is never run.
        /// </summary>
        private static Delegate BuildElementsAreEqualByValueComparer(Type genericArgument) {
            Delegate result;

            Type comparerType = typeof(EqualComparison<>);
            comparerType = comparerType.MakeGenericType(genericArgument);

            //Retrieves the method CompareUtil.AreEqualByValue<T>(T x, T y) as MethodInfo
            MethodInfo comparerMethod = StaticReflection.GetMember<MethodInfo>(() =>
                CompareUtil.AreEqualByValue<object>(null, null)
            );
            // Replaces the object argument with the element type, turning AreEqualByValue<object>
            // into, for example, AreEqualByValue<string>.
            comparerMethod = comparerMethod.GetGenericMethodDefinition();
            comparerMethod = comparerMethod.MakeGenericMethod(genericArgument);

            result = Delegate.CreateDelegate(comparerType, comparerMethod);

            return result;
        }

        /// <summary>
        /// Binds AreEqual closed over the element type on an instance holding the caller's
        /// comparer, giving a delegate of the element type that forwards after casting.
        /// </summary>
        private static Delegate BuildCustomElementsComparer<T>(Type genericArgument, EqualComparison<T> areEqualComparer) {
            Delegate result;

            Type customElementsComparerType = typeof(EqualComparison<>);
            customElementsComparerType = customElementsComparerType.MakeGenericType(genericArgument);

            var method = StaticReflection.GetMember<CustomElementsComparer<T>, MethodInfo>(x => x.AreEqual<object>(null, null));
            
            method = method.GetGenericMethodDefinition();
            method = method.MakeGenericMethod(genericArgument);
            CustomElementsComparer<T> elementsComparer = new CustomElementsComparer<T>(areEqualComparer);

            // Instance binding makes elementsComparer the delegate's target, keeping it alive as
            // long as the delegate.
            result = Delegate.CreateDelegate(customElementsComparerType, elementsComparer, method);

            return result;
        }

        /// <summary>
        /// Determines if the given type implements directily ICollection&lt;T&gt;
        /// </summary>
        private static bool ImplementsInterfaceCollectionDirectly(Type givenType, bool mustImplementCollectionDirectly, out Type collectionInterfaceType, out MethodInfo compareMethod, out Func<Type[], Type> getElementTypeFromGenericArguments) {

            collectionInterfaceType = null;
            compareMethod = null;
            if (ImplementsInterfaceCollectionDirectlyAux(givenType, mustImplementCollectionDirectly, out collectionInterfaceType, out compareMethod, out getElementTypeFromGenericArguments)) {
                //If is a generic interface then the compare method must be also generic.
                if (collectionInterfaceType.IsGenericType) {
                    // For a generic interface, the compare method is closed over the type's
                    // arguments for that interface, so a List<int> gets the int version.
                    compareMethod = compareMethod.GetGenericMethodDefinition();

                    compareMethod = compareMethod.MakeGenericMethod(ReflectionUtil.GetGenericTypeArguments(givenType, collectionInterfaceType));
                }
                return true;
            }

            return false;
        }



        /// <summary>
        /// Custom and untyped elements comparer for collections
        /// It allows custom comparisson over different elements types, specially useful when
        /// comparing collections of abstract and actual types since the EqualComparison&lt;T&gt;
        /// is contravariant in its single parameter.
        /// </summary>
        /// <typeparam name="TWrongType">Wrong type to comparer</typeparam>
        private class CustomElementsComparer<TWrongType> {
            /// <summary>
            /// The caller's comparer, typed for TWrongType.
            /// </summary>
            EqualComparison<TWrongType> _customComparer;
            public CustomElementsComparer(EqualComparison<TWrongType> customComparer) {
                this._customComparer = customComparer;
            }

            /// <summary>
            /// Generic over the element type so an EqualComparison of TRightType can bind to it;
            /// the values are passed on as object.
            /// </summary>
            public bool AreEqual<TRightType>(TRightType x, TRightType y) {
                return this.AreEqualInternal(x, y);
            }
            private bool AreEqualInternal(object x, object y) {
                // Each element is cast to TWrongType, so an element of another type makes the cast
                // throw.
                return this._customComparer((TWrongType)x, (TWrongType)y);
            }
        }
    }
}
