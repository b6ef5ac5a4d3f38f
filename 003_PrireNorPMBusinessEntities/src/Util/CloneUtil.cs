/*
 * Copies and clones objects by reflection. Clone either calls a type's own ICloneable.Clone or,
 * for value types, non-ICloneable types and types marked SelfCloneable, creates a fresh instance
 * through the parameterless constructor, refills list or dictionary contents, and then runs
 * CopyObject. CopyObject walks the class hierarchy base-first and copies each public readable,
 * writable, non-indexed property, with the per-property Cloneable attribute choosing to skip,
 * share the reference, clone through ICloneable, rebuild a collection or recurse into Clone.
 * CloneableObject routes Clone and CopyFrom here, and its SelfCloneable marker keeps Clone from
 * calling ICloneable.Clone, which would call back into Clone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.Util {
    public sealed class CloneUtil {

        /// <summary>
        /// Only static members are used, and the private constructor prevents instances.
        /// </summary>
        private CloneUtil() {
        }

        /// <summary>
        /// Untyped object cloning, this implementation relies on the existance
        /// of a parameterless constructor.
        /// </summary>
        public static object Clone(object instance) {
            // Null yields null rather than an exception, so null property values pass through
            // ClonePropertyWithCloneUtil unchanged.
            if (instance == null) {
                return null;
            }
            // String has no parameterless constructor and CopyObject rejects a string target, so
            // strings are handled before the reflective path.
            if (instance is string) {
                return instance.ToString();
            }

            try {
                Type instaceType = instance.GetType();

                // The true argument makes the lookup also search base classes for the marker.
                object[] cloneableAttributes = instaceType.GetCustomAttributes(typeof(SelfCloneableAttribute), true);

                object clone = null;
                // Reference types implementing ICloneable clone themselves unless marked
                // SelfCloneable; everything else takes the reflective path below.
                if (!instaceType.IsValueType && instance is ICloneable &&
                    (cloneableAttributes == null || cloneableAttributes.Length == 0)) {

                    clone = ((ICloneable)instance).Clone();
                } else {
                    // A missing parameterless constructor surfaces as MissingMethodException and
                    // is turned into the message below.
                    clone = Activator.CreateInstance(instance.GetType());

                    var sourceCollection = instance as IEnumerable;
                    var targetCollection = clone as IEnumerable;
                    // With IfAreCloneable, items are cloned only when the first item is
                    // ICloneable; otherwise the same references are added.
                    if (sourceCollection != null && targetCollection != null) {
                        CopyCollection(sourceCollection, targetCollection, instaceType, CopyCollectionCloneItems.IfAreCloneable);
                    }

                    CopyObject(instance, clone);
                }

                return clone;
            } catch (MissingMethodException) {
                // Only the missing-constructor case is translated; other exceptions propagate
                // unchanged.
                throw new Exception("Can't create a new instance of " + instance.GetType().FullName + " please check if it has a parameterless constructor");
            }
        }

        /// <summary>
        /// Always and Never fix the choice up front; IfAreCloneable decides from the first item
        /// (for dictionaries, the first key) and applies that choice to every item.
        /// </summary>
        private enum CopyCollectionCloneItems {
            Always,
            Never,
            IfAreCloneable,
        }

        /// <summary>
        /// Copies properties onto an existing target. Both must be non-null and distinct, and the
        /// target must not be a string; when the runtime types differ, only the properties of their
        /// deepest shared base class are copied.
        /// </summary>
        public static void CopyObject(object source, object target) {
            if (source == null) {
                throw new ArgumentNullException("source");
            }
            if (target == null) {
                throw new ArgumentNullException("target");
            }
            if (ReferenceEquals(source, target)) {
                throw new ArgumentException("Cannot copy from object. Source and target are the same object.");
            }
            if (target.GetType() == typeof(string)) {
                throw new ArgumentException("Cannot copy from object. String type is inmutable.");
            }

            Type commonType;
            if (source.GetType() == target.GetType()) {
                commonType = target.GetType();
            } else {
                commonType = GetCommonBaseType(source.GetType(), target.GetType());
                // A shared base that UtilCommon classifies as basic or value type is refused
                // unless it is the source's or the target's own type.
                if (commonType != source.GetType() && commonType != target.GetType() && UtilCommon.IsBasicOrValueType(commonType)) {
                    throw new ArgumentException(string.Format("Cannot copy from object. Target ({0}) cannot be assigned from source ({1}).", target.GetType(), source.GetType()));
                }
            }

            CopyObject(source, target, commonType);
        }

        /// <summary>
        /// Clears the target and refills it from the source. The interface checks use
        /// collectionType, not the target's runtime type, and IList wins over IDictionary; if the
        /// target does not implement the matched interface nothing changes.
        /// </summary>
        private static void CopyCollection(IEnumerable sourceCollection, IEnumerable targetCollection, Type collectionType, CopyCollectionCloneItems cloneItems) {
            Type ilistType = collectionType.GetInterface(typeof(IList).Name, true);
            Type idictionaryType = collectionType.GetInterface(typeof(IDictionary).Name, true);

            if (ilistType != null) {
                IList targetAsIList = targetCollection as IList;
                if (targetAsIList != null) {
                    targetAsIList.Clear();
                    // Null means not decided yet; under IfAreCloneable the first item fixes the
                    // choice, so a first item that is ICloneable sends every later item through
                    // Clone too.
                    bool? cloneElementIndividually = null;
                    if (cloneItems == CopyCollectionCloneItems.Always) {
                        cloneElementIndividually = true;
                    } else if (cloneItems == CopyCollectionCloneItems.Never) {
                        cloneElementIndividually = false;
                    }

                    foreach (object sourceItem in sourceCollection) {
                        if (!cloneElementIndividually.HasValue) {
                            cloneElementIndividually = sourceItem is ICloneable;
                        }

                        if (cloneElementIndividually.Value) {
                            targetAsIList.Add(Clone(sourceItem));
                        } else {
                            targetAsIList.Add(sourceItem);
                        }
                    }
                }
            } else if (idictionaryType != null) {
                IDictionary targetAsIDictionary = targetCollection as IDictionary;
                IDictionary sourceAsIDictionary = sourceCollection as IDictionary;
                if (targetAsIDictionary != null) {
                    targetAsIDictionary.Clear();
                    // A source that is not an IDictionary leaves the target cleared and empty.
                    if (sourceAsIDictionary != null) {
                        bool? cloneElementIndividually = null;
                        if (cloneItems == CopyCollectionCloneItems.Always) {
                            cloneElementIndividually = true;
                        } else if (cloneItems == CopyCollectionCloneItems.Never) {
                            cloneElementIndividually = false;
                        }

                        foreach (object key in sourceAsIDictionary.Keys) {
                            if (!cloneElementIndividually.HasValue) {
                                // The choice follows the first key only; when cloning, both the
                                // key and its value go through Clone.
                                cloneElementIndividually = key is ICloneable;
                            }
                            if (cloneElementIndividually.Value) {
                                targetAsIDictionary.Add(Clone(key), Clone(sourceAsIDictionary[key]));
                            } else {
                                targetAsIDictionary.Add(key, sourceAsIDictionary[key]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recurses into the base class before copying this level, so base-level properties are
        /// written before derived ones; value types instead copy every declared field.
        /// </summary>
        private static void CopyObject(object source, object target, Type targetType) {
            if (targetType == null) {
                throw new ArgumentNullException();
            }
            if (targetType.IsValueType) {
                // FieldInfo.SetValue writes into the boxed target, which is the object Clone
                // returns.
                CopyObjectForValueType((ValueType)source, (ValueType)target);
                return;
            }
            // Recursion stops at bases UtilCommon classifies as basic, value or framework
            // collection types, whose properties are not copied.
            if (targetType.BaseType != null &&
                !UtilCommon.IsBasicOrValueType(targetType.BaseType) &&
                !UtilCommon.IsFrameworkCollection(targetType.BaseType)) {

                CopyObject(source, target, targetType.BaseType);
            }
            // DeclaredOnly keeps each level to its own properties, so an inherited property is
            // copied once, at the level that declares it.
            var targetProperties = targetType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

            foreach (var targetProperty in targetProperties) {
                // Read-only, write-only and indexer properties are skipped, so state exposed only
                // through them is not copied.
                bool copyable = targetProperty.CanRead && targetProperty.CanWrite && targetProperty.GetIndexParameters().Length == 0;

                if (!copyable) {
                    continue;
                }

                // Order of precedence: NoCopy skips, CopyReference shares the value, an ICloneable
                // property type clones itself, a collection is rebuilt, and anything else recurses
                // through Clone.
                var attribute = UtilCommon.GetCustomAttribute<CloneableAttribute>(targetProperty);

                if (attribute != null && attribute.CloneType == CloneType.NoCopy) {
                    continue;
                }

                if (attribute != null && attribute.CloneType == CloneType.CopyReference) {
                    //For references properties just copy the reference
                    CopyPropertyReferences(source, target, targetProperty);
                } else if (targetProperty.PropertyType.GetInterface(typeof(ICloneable).Name) != null) {
                    // Strings implement ICloneable and land here; String.Clone returns the same
                    // instance.
                    ClonePropertydWithIClone(source, target, targetProperty);
                } else {
                    Type pinterface = targetProperty.PropertyType.GetInterface(typeof(IEnumerable).Name, true);

                    if (pinterface != null && CanClone(targetProperty)) {
                        CloneCollection(source, target, targetProperty);
                    } else {
                        ClonePropertyWithCloneUtil(source, target, targetProperty);
                    }
                }
            }
        }

        /// <summary>
        /// Lists both inheritance chains root-first and walks them in step until they differ; the
        /// last shared entry is the deepest common base. For chains object, A, B and object, A, C
        /// the result is A.
        /// </summary>
        private static Type GetCommonBaseType(Type typeA, Type typeB) {
            if (typeA == typeB) {
                return typeA;
            }

            var allBaseClassesA = GetAllBaseClasses(typeA);
            var allBaseClassesB = GetAllBaseClasses(typeB);

            allBaseClassesA.Reverse();
            allBaseClassesB.Reverse();
            Type commonBaseClass = null;
            int maxEqualBaseClasses = Math.Min(allBaseClassesA.Count, allBaseClassesB.Count);

            for (int i = 0; i < maxEqualBaseClasses; i++) {
                if (allBaseClassesA[i] != allBaseClassesB[i]) {
                    break;
                }
                commonBaseClass = allBaseClassesA[i];
            }

            return commonBaseClass;
        }

        private static List<Type> GetAllBaseClasses(Type type) {
            List<Type> eTypes = new List<Type>();
            for (Type t = type; t != null; t = t.BaseType) {
                eTypes.Add(t);
            }
            return eTypes;
        }


        /// <summary>
        /// True unless the attribute asks for CopyReference or NoCopy; a missing attribute or any
        /// other CloneType allows cloning.
        /// </summary>
        private static bool CanClone(PropertyInfo propertyInfo) {
            var attribute = UtilCommon.GetCustomAttribute<CloneableAttribute>(propertyInfo);

            if (attribute == null) {
                return true;
            }

            if (attribute.CloneType == CloneType.CopyReference || attribute.CloneType == CloneType.NoCopy) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only CollectionCloneItems makes CloneCollection clone each element; without it elements
        /// are shared.
        /// </summary>
        private static bool MustCloneCollectionPropertyObjects(PropertyInfo propertyInfo) {
            var attribute = UtilCommon.GetCustomAttribute<CloneableAttribute>(propertyInfo);

            if (attribute == null) {
                return false;
            }

            return attribute.CloneType == CloneType.CollectionCloneItems;
        }

        /// <summary>
        /// With a public setter, the target gets a new empty collection of the declared property
        /// type, or null when the source is null; without one, the target's existing collection is
        /// refilled in place, and a null target collection receives nothing.
        /// </summary>
        private static void CloneCollection(object source, object target, PropertyInfo targetProperty) {
            IEnumerable sourceCollection = (IEnumerable)targetProperty.GetValue(source, null);

            if (targetProperty.GetSetMethod(false) != null) {
                //If there's no public set method we can't assign the
                //new collection to assign.
                if (sourceCollection != null) {
                    // Requires the declared property type to have a parameterless constructor.
                    targetProperty.SetValue(target, Activator.CreateInstance(targetProperty.PropertyType), null);
                } else {
                    targetProperty.SetValue(target, null, null);
                }
            }

            bool cloneCollectionPropertyObjects = MustCloneCollectionPropertyObjects(targetProperty);

            Type collectionType = targetProperty.PropertyType;
            // Read after the assignment above so the items go into the collection that target now
            // holds.
            IEnumerable targetCollection = (IEnumerable)targetProperty.GetValue(target, null);

            CopyCollection(sourceCollection, targetCollection, collectionType, cloneCollectionPropertyObjects
                ? CopyCollectionCloneItems.Always
                : CopyCollectionCloneItems.Never);
        }

        private static void ClonePropertydWithIClone(object source, object target, PropertyInfo targetProperty) {
            // Value types are copied by assignment, since reading and writing them through
            // reflection already yields an independent copy.
            if (targetProperty.PropertyType.IsValueType) {
                CopyPropertyReferences(source, target, targetProperty);
                return;
            }

            // A null source value is written as null; otherwise the stored value is either the
            // property value's own Clone result or the shared reference.
            ICloneable sourceProperyValue = (ICloneable)targetProperty.GetValue(source, null);
            if (sourceProperyValue != null) {
                if (CanClone(targetProperty)) {
                    targetProperty.SetValue(target, sourceProperyValue.Clone(), null);
                } else {
                    CopyPropertyReferences(source, target, targetProperty);
                }
            } else {
                targetProperty.SetValue(target, null, null);
            }
        }

        private static void CopyPropertyReferences(object source, object target, PropertyInfo targetProperty) {
            var sourceValue = targetProperty.GetValue(source, null);
            targetProperty.SetValue(target, sourceValue, null);
        }

        /// <summary>
        /// Recurses through Clone, so null stays null and a non-ICloneable class value needs a
        /// parameterless constructor.
        /// </summary>
        private static void ClonePropertyWithCloneUtil(object source, object target, PropertyInfo targetProperty) {
            targetProperty.SetValue(target, Clone(targetProperty.GetValue(source, null)), null);
        }

        private static void CopyObjectForValueType(ValueType source, ValueType target) {
            // Public and non-public instance fields are both read, so private struct state is
            // copied as well.
            FieldInfo[] fields = target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            foreach (FieldInfo field in fields) {
                field.SetValue(target, field.GetValue(source));
            }
        }
    }
}
