using System;
using System.Reflection;
using PrireNor.Commons;
using PrireNor.Commons.ComparisonUtil;
using StaticReflection = Prirenor.UtilCommon.StaticReflection;

namespace PrireNor.PM.BusinessEntities.Util
{
    /// <summary>
    /// Utility class to compare BE objects
    /// </summary>
    public static class CompareUtil
    {
        // Static methods
        /// <summary>
        /// Returns whether two objects are equal by value
        /// </summary>
        /// <typeparam name="T">Object type</typeparam>
        /// <param name="objectA">First value</param>
        /// <param name="objectB">Second value</param>
        /// <returns>If objects are equal</returns>
        public static bool AreEqualByValue<T>(
            T objectA,
            T objectB)
        {
            // The reason text is thrown away. Use the other overload when you need to know why two
            // objects differ.
            string notEqualReason;

            return AreEqualByValue(objectA, objectB, out notEqualReason);
        }

        /// <summary>
        /// Returns whether two objects are equal by value
        /// </summary>
        /// <typeparam name="T">Object type</typeparam>
        /// <param name="objectA">First value</param>
        /// <param name="objectB">Second value</param>
        /// <param name="notEqualReason">Non-equal reason</param>
        /// <returns>If objects are equal</returns>
        public static bool AreEqualByValue<T>(
            T objectA,
            T objectB,
            out string notEqualReason)
        {
            return AreEqualByValueInternal(objectA, objectB, out notEqualReason);
        }

        // Private
        /// <summary>
        /// Returns whether two objects are equal by value
        /// </summary>
        /// <param name="objectA">First value</param>
        /// <param name="objectB">Second value</param>
        /// <param name="notEqualReason">Non-equal reason</param>
        /// <returns>If objects are equal</returns>
        private static bool AreEqualByValueInternal(
            object objectA,
            object objectB,
            out string notEqualReason)
        {
            // Default values
            notEqualReason = string.Empty;

            // References, including null-reference, are equal
            if (object.ReferenceEquals(objectA, objectB))
            {
                // This also covers both objects being null, which counts as equal.
                return true;
            }

            // If some of objects is null
            if (objectA == null || objectB == null)
            {
                notEqualReason = "Only one null";
                return false;
            }

            // If the runtime types are different
            if (objectA.GetType() != objectB.GetType())
            {
                // Objects of different runtime types are never equal, even when one derives from
                // the other.
                notEqualReason = "Different type";
                return false;
            }

            return NotNullObjectsAreEqualByValue(
                objectA,
                objectB,
                objectA.GetType(),
                out notEqualReason);
        }

        /// <summary>
        /// Returns whether two not-null objects of the same type are equal by value
        /// </summary>
        /// <param name="objectA">First value</param>
        /// <param name="objectB">Second value</param>
        /// <param name="type">Runtime type of objects<param>
        /// <param name="notEqualReason">Non-equal reason</param>
        /// <returns>If not-null objects are equal</returns>
        private static bool NotNullObjectsAreEqualByValue(
            object objectA,
            object objectB,
            Type type,
            out string notEqualReason)
        {
            // Compares as IEquatable<T>
            Type equatableType = typeof(System.IEquatable<>).MakeGenericType(type);
            // When a type implements IEquatable of itself, its own Equals method decides. No
            // fields are compared in that case.
            if (ReflectionUtil.ImplementsInterface(
                type,
                equatableType,
                true))
            {
                bool result = EquatableObjectsAreEqualByValue(
                    objectA,
                    objectB,
                    equatableType,
                    type);

                // The reason names only the type, because Equals gives no detail about which part
                // differed.
                notEqualReason = result ? string.Empty : string.Format("IEquatable<{0}> comparison", type.FullName);
                
                return result;
            }

            // Compares as collections
            bool areEqual;

            // Collections are tried before the field walk, so that internal fields such as
            // capacity are not compared.
            if (CompareCollectionUtil.TryAreEqualAsCollections(
                    objectA,
                    objectB,
                    type,
                    true,
                    out areEqual))
            {
                notEqualReason = areEqual ? string.Empty : string.Format("Collection {0} comparison", type.FullName);

                return areEqual;
            }

            // Otherwise, compares by fields values
            return AreEqualByFieldsValues(objectA, objectB, type, out notEqualReason);
        }

        /// <summary>
        /// Returns whether two not-null objects of the same type are equal by value, when this type implements System.IEquatable`T
        /// </summary>
        /// <param name="objectA">First value</param>
        /// <param name="objectB">Second value</param>
        /// <param name="equatableType">System.IEquatable`T with type substituted</param>
        /// <param name="type">Runtime type of objects</param>
        /// <returns>If objects are equal</returns>
        private static bool EquatableObjectsAreEqualByValue(
            object objectA,
            object objectB,
            Type equatableType,
            Type type)
        {
            // Compares by Equals methods
            string equalsMethodName = StaticReflection.GetMemberName<IEquatable<int>>(x => x.Equals(default(int)));

            // The lookup asks for Equals(type) exactly. Because of that, IEquatable for a base
            // type is not picked up here.
            MethodInfo method = equatableType.GetMethod(equalsMethodName, new Type[] { type });

            return (bool)method.Invoke(objectA, new object[] { objectB });
        }

        /// <summary>
        /// Returns whether two not-null objects of the same type are equal by value, comparing fields values,
        /// and if type extends a type that is not System.Object, this method compares the value of base types recursively.
        /// Applied to reference-types only
        /// </summary>
        /// <param name="objectA">First value</param>
        /// <param name="objectB">Second value</param>
        /// <param name="type">Runtime type of objects</param>
        /// <param name="notEqualReason">Non-equal reason</param>
        /// <returns>If objects are equal</returns>
        private static bool AreEqualByFieldsValues(
            object objectA,
            object objectB,
            Type type,
            out string notEqualReason)
        {
            // DeclaredOnly restricts the loop to this type's own fields. Inherited fields are
            // handled when the method recurses into the base type.
            FieldInfo[] fields = type.GetFields(BindingFlags.Instance |
                                                BindingFlags.Public |
                                                BindingFlags.NonPublic |
                                                BindingFlags.DeclaredOnly);

            foreach (var field in fields)
            {
                EqualityComparisonAttribute attribute = UtilCommon.GetCustomAttribute<EqualityComparisonAttribute>(field);

                // Fields marked Exclude are skipped. Fields with no attribute, or with any other
                // ComparisonType, are compared.
                if (attribute == null || attribute.ComparisonType != ComparisonType.Ignore)
                {
                    object fieldValueA = field.GetValue(objectA);
                    object fieldValueB = field.GetValue(objectB);

                    // The comparison recurses with no cycle check. An object graph that refers
                    // back to itself will recurse until the stack overflows.
                    if (!AreEqualByValueInternal(
                        fieldValueA,
                        fieldValueB,
                        out notEqualReason))
                    {
                        // Reasons nest one line per level, so the innermost difference ends up
                        // last.
                        notEqualReason = string.Format("Field {0}.{1} comparison\n{2}", type.FullName, field.Name, notEqualReason);

                        return false;
                    }
                }
            }

            // Compares going the ladder on to System.Object
            if (type.BaseType != null && !UtilCommon.IsBasicOrValueType(type.BaseType))
            {
                // Comparison moves up to the base type, which is tried again as IEquatable, as a
                // collection, and then field by field.
                return NotNullObjectsAreEqualByValue(
                    objectA,
                    objectB,
                    type.BaseType,
                    out notEqualReason);
            }

            notEqualReason = string.Empty;

            // Reference-type fields are empty, or already compared
            return true;
        }
    }
}
