using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Prirenor.UtilCommon
{
    /// <summary>
    /// Lookup and comparison helpers driven by reflection or by a caller-supplied comparer. Every
    /// method is static.
    /// </summary>
    public class CollectionUtil
    {
        /// <summary>
        /// Busca un elemento dentro de una colección que tiene una propiedad cuyo valor es el buscado.
        /// </summary>
        /// <param name="collection">Colección donde se realizará la búsqueda</param>
        /// <param name="lookForProperty">Propiedad a compararse</param>
        /// <param name="lookForValue">Valor buscado</param>
        /// <returns>El elemento donde la propiedad se encuentra el valor requerido</returns>
        public static T Find<T>(ICollection<T> collection, string lookForProperty, object lookForValue) where T : class
        {
            return Find(collection, lookForProperty, lookForValue, null);
        }

        /// <summary>
        /// Busca un elemento dentro de una colección que tiene una propiedad cuyo valor es el buscado.
        /// </summary>
        /// <param name="collection">Colección donde se realizará la búsqueda</param>
        /// <param name="lookForProperty">Propiedad a compararse</param>
        /// <param name="lookForValue">Valor buscado</param>
        /// <param name="excludeElement">Elemento a excluirse de la búsqueda</param>
        /// <returns>El elemento donde la propiedad se encuentra el valor requerido</returns>
        public static T Find<T>(ICollection<T> collection, string lookForProperty, object lookForValue, T excludeElement)
            where T : class
        {

            // GetProperty returns null for an unknown name, and the next line then throws
            // NullReferenceException.
            var prop = typeof(T).GetProperty(lookForProperty);
            // The early exit covers a missing getter, a null value or a differing type; no item can
            // match in any of those cases.
            if (!prop.CanRead || lookForValue == null || prop.PropertyType != lookForValue.GetType())
                return null;

            // Computed once, outside the loop, so the reflection check is not repeated per item.
            var isString = prop.PropertyType == typeof(string);
            foreach (var item in collection)
            {
                // Reference comparison, so an equal but distinct object is still searched; this
                // lets an item be skipped when checking its own new value.
                if ((object)item == (object)excludeElement) continue;
                var val = prop.GetValue(item, null);
                // Items whose property is null never match, even when lookForValue is null.
                if (val == null) continue;
                //String
                if (isString && string.Compare(val.ToString(), lookForValue.ToString(), true) == 0)
                    return item;

                //Cualquier otra que si implementa IComparable
                var comparable = val as IComparable;
                // CompareTo may throw ArgumentException when lookForValue is of another type, e.g.
                // an int property against a long value.
                if (comparable != null && comparable.CompareTo(lookForValue) == 0) return item;

                //Cualquier otra
                if (val == lookForValue) return item;
            }

            // Null means no match; an empty collection always gives null.
            return null;
        }

        /// <summary>
        /// Valida si el texto puede aplicarse al elemento especificado como parámetro dentro de una colección cuya propiedad textProperty contiene dicho texto.
        /// </summary>
        /// <param name="collection">Colección a validar</param>
        /// <param name="element">Elemento al que se empezará la validación</param>
        /// <param name="textProperty">Propiedad a ser analizada</param>
        /// <param name="newText">Texto a analizar</param>
        /// <returns>Si el texto es válido</returns>
        public static bool ValidateElementText<T>(ICollection<T> collection, T element, string textProperty,
                                                          ref string newText) where T : class
        {
            // The text must first pass the shared rule in UtilCommons; newText is passed by ref,
            // so that call may change it.
            if (!UtilCommons.ValidateElementText(ref newText))
                return false;

            var prop = typeof(T).GetProperty(textProperty);
            if (!prop.CanRead && prop.PropertyType != typeof(string))
                return false;

            // The text after that call is what gets checked for duplicates.
            var otherText = newText;

            //Comprueba si el otro item, diferente AL ELEMENTO, tiene el mismo texto que NEW
            if (Find(collection, textProperty, otherText, element) != null)
            {
                //Ya existe
                return false;
            }

            // True only when no other element already holds the text, compared case-insensitively
            // for string properties.
            return true;
        }

        /// <summary>
        /// Valida si el texto puede aplicarse al elemento especificado como parámetro dentro de una colección cuya propiedad textProperty contiene dicho texto.
        /// </summary>
        /// <param name="collection">Colección a validar</param>
        /// <param name="element">Elemento al que se empezará la validación</param>
        /// <param name="textProperty">Propiedad a ser analizada</param>
        /// <returns>El nuevo texto generado</returns>
        public static string ValidateOrGenerateElementText<T>(ICollection<T> collection, T element,
                                                              string textProperty)
            where T : class
        {
            // A misspelled property name throws NullReferenceException at the next line.
            var prop = typeof(T).GetProperty(textProperty);
            if (!prop.CanRead && prop.PropertyType != typeof(string))
                return null;

            // The element's current text is the starting candidate; if nothing else holds it, it
            // is returned unchanged.
            var newText = (string)prop.GetValue(element, null);

            //El nuevo nombre inicial
            var textoOriginal = newText;
            // The suffix starts at 1, so the first generated name ends in 2, e.g. "Task" becomes
            // "Task 2".
            int num = 1;

            if (Find(collection, textProperty, newText, element) != null)
            {
                // Only the first space counts, so in "My Task 3" the part after it is "Task 3",
                // which does not parse, and the whole text stays as the base.
                var posEspacio = newText.IndexOf(" ");
                if (posEspacio > 0)
                {
                    try
                    {
                        // A name that already ends in a number keeps counting from it, e.g. "Task
                        // 3" leads to "Task 4" and not "Task 3 2".
                        num = int.Parse(newText.Substring(posEspacio + 1, newText.Length - posEspacio - 1));
                        textoOriginal = newText.Substring(0, posEspacio);
                    }
                    catch
                    {
                    }
                }

                // Tries each next number until no other element holds the name; each try is a full
                // linear Find, so cost grows with collisions times collection size.
                do
                {
                    num++;
                    newText = string.Format("{0} {1}", textoOriginal, num);
                } while (Find(collection, textProperty, newText, element) != null);
            }

            return newText;
        }

        /// <summary>
        /// Indica si dos arrays dados son iguales de acuerdo a la comparación especificada
        /// </summary>
        /// <param name="collectionA">Colección A</param>
        /// <param name="collectionB">Colección B</param>
        /// <param name="areEqualComparer">Método de comparación de los elementos de ambas colecciones</param>
        /// <returns>Si los elementos dentro de la collección son iguales de acuerdo a las reglas especificadas por areEqualComparer</returns>
        public static bool ArraysAreEqual<T>(T[] collectionA, T[] collectionB, EqualComparison<T> areEqualComparer)
        {
            // Arrays implement IList<T>, so the list comparison also covers arrays.
            return GenericListsAreEqual(collectionA, collectionB, areEqualComparer);
        }

        /// <summary>
        /// Indica si dos listas dadas son iguales de acuerdo a la comparación especificada
        /// </summary>
        /// <param name="collectionA">Colección A</param>
        /// <param name="collectionB">Colección B</param>
        /// <param name="areEqualComparer">Método de comparación de los elementos de ambas colecciones</param>
        /// <returns>Si los elementos dentro de la collección son iguales de acuerdo a las reglas especificadas por areEqualComparer</returns>
        public static bool ListsAreEqual(IList collectionA, IList collectionB, EqualComparison<object> areEqualComparer)
        {
            // Two nulls, or the same instance, are equal without calling the comparer.
            if ((object)collectionA == (object)collectionB) return true;
            if (collectionA == null || collectionB == null) return false;
            // Different counts return before any element is compared; comparison is by position,
            // so order matters.
            if (collectionA.Count != collectionB.Count) return false;

            for (var i = 0; i < collectionA.Count; i++)
            {
                if (!areEqualComparer(collectionA[i], collectionB[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Indica si dos listas dadas son iguales de acuerdo a la comparación especificada
        /// </summary>
        /// <param name="collectionA">Colección A</param>
        /// <param name="collectionB">Colección B</param>
        /// <param name="areEqualComparer">Método de comparación de los elementos de ambas colecciones</param>
        /// <returns>Si los elementos dentro de la collección son iguales de acuerdo a las reglas especificadas por areEqualComparer</returns>
        public static bool GenericListsAreEqual<T>(IList<T> collectionA, IList<T> collectionB,
                                                           EqualComparison<T> areEqualComparer)
        {
            if ((object)collectionA == (object)collectionB) return true;
            if (collectionA == null || collectionB == null) return false;
            if (collectionA.Count != collectionB.Count) return false;

            for (var i = 0; i < collectionA.Count; i++)
            {
                if (!areEqualComparer(collectionA[i], collectionB[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Indica si dos colecciones dadas son iguales de acuerdo a la comparación especificada
        /// </summary>
        /// <param name="collectionA">Colección A</param>
        /// <param name="collectionB">Colección B</param>
        /// <param name="areEqualComparer">Método de comparación de los elementos de ambas colecciones</param>
        /// <returns>Si los elementos dentro de la collección son iguales de acuerdo a las reglas especificadas por areEqualComparer</returns>
        public static bool CollectionsAreEqual(ICollection collectionA, ICollection collectionB,
                                                       EqualComparison<object> areEqualComparer)
        {
            if ((object)collectionA == (object)collectionB) return true;
            if (collectionA == null || collectionB == null) return false;
            if (collectionA.Count != collectionB.Count) return false;

            // Counts already match, but the element walk still checks both ends in case an
            // enumeration yields a different number of items.
            return EnumerablesAreEqual(collectionA, collectionB, areEqualComparer);
        }

        /// <summary>
        /// Indica si dos colecciones dadas son iguales de acuerdo a la comparación especificada
        /// </summary>
        /// <param name="collectionA">Colección A</param>
        /// <param name="collectionB">Colección B</param>
        /// <param name="areEqualComparer">Método de comparación de los elementos de ambas colecciones</param>
        /// <returns>Si los elementos dentro de la collección son iguales de acuerdo a las reglas especificadas por areEqualComparer</returns>
        public static bool GenericCollectionsAreEqual<T>(ICollection<T> collectionA, ICollection<T> collectionB, EqualComparison<T> areEqualComparer)
        {
            if ((object)collectionA == (object)collectionB) return true;
            if (collectionA == null || collectionB == null) return false;
            if (collectionA.Count != collectionB.Count) return false;

            return GenericEnumerablesAreEqual(collectionA, collectionB, areEqualComparer);
        }

        /// <summary>
        /// Indica si dos enumerable dadas son iguales de acuerdo a la comparación especificada
        /// </summary>
        /// <param name="collectionA">Colección A</param>
        /// <param name="collectionB">Colección B</param>
        /// <param name="areEqualComparer">Método de comparación de los elementos de ambas colecciones</param>
        /// <returns>Si los elementos dentro de la collección son iguales de acuerdo a las reglas especificadas por areEqualComparer</returns>
        public static bool EnumerablesAreEqual(IEnumerable collectionA, IEnumerable collectionB, EqualComparison<object> areEqualComparer)
        {
            // Reference equality first, so two nulls compare as equal.
            if ((object)collectionA == (object)collectionB) return true;
            if (collectionA == null || collectionB == null) return false;

            var itemsA = collectionA.GetEnumerator();
            var itemsB = collectionB.GetEnumerator();

            try
            {
                while (itemsA.MoveNext())
                {
                    // A shorter collectionB fails here; a longer one fails after the loop.
                    if (!itemsB.MoveNext()) return false;
                    if (!areEqualComparer(itemsA.Current, itemsB.Current)) return false;
                }
                if (itemsB.MoveNext()) return false;
            }
            finally
            {
                // Non-generic IEnumerator is not IDisposable, so each enumerator is tested at run
                // time and disposed only if it supports it, whatever way the loop ends.
                var idA = itemsA as IDisposable;
                if (idA != null) idA.Dispose();
                var idB = itemsB as IDisposable;
                if (idB != null) idB.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Indica si dos enumerable dadas son iguales de acuerdo a la comparación especificada
        /// </summary>
        /// <param name="collectionA">Colección A</param>
        /// <param name="collectionB">Colección B</param>
        /// <param name="areEqualComparer">Método de comparación de los elementos de ambas colecciones</param>
        /// <returns>Si los elementos dentro de la collección son iguales de acuerdo a las reglas especificadas por areEqualComparer</returns>
        public static bool GenericEnumerablesAreEqual<T>(IEnumerable<T> collectionA, IEnumerable<T> collectionB,
                                                                 EqualComparison<T> areEqualComparer)
        {
            // Items are boxed to object and cast back to T, which adds a boxing step for value
            // types.
            return EnumerablesAreEqual(collectionA, collectionB, (x, y) => areEqualComparer((T)x, (T)y));
        }

        /// <summary>
        /// Indica si dos diccionarios dados son iguales, incluyendo sus llaves y valores
        /// </summary>
        /// <param name="dictA">Diccionario A</param>
        /// <param name="dictB">Diccionario B</param>
        /// <param name="areEqualComparer">Método de comparación de los elementos de ambas colecciones</param>
        /// <returns>Si los elementos dentro de los diccionarios son iguales de acuerdo a las reglas especificadas por areEqualComparer</returns>
        public static bool DictionariesAreEqual(IDictionary dictA, IDictionary dictB,
                                                        EqualComparison<object> areEqualComparer)
        {
            if ((object)dictA == (object)dictB) return true;
            if (dictA == null || dictB == null) return false;
            if (dictA.Count != dictB.Count) return false;

            foreach (DictionaryEntry itemA in dictA)
            {
                // The non-generic indexer returns null both for a missing key and for a key stored
                // with null, so Contains separates the two.
                var valueB = dictB[itemA.Key];
                if (valueB == null && !dictB.Contains(itemA.Key)) return false;
                // Only keys of A are visited; with equal counts and every key found, B holds the
                // same keys.
                if (!areEqualComparer(itemA.Value, valueB)) return false;
            }

            return true;
        }

        /// <summary>
        /// Indica si dos diccionarios dados son iguales, incluyendo sus llaves y valores
        /// </summary>
        /// <param name="dictA">Diccionario A</param>
        /// <param name="dictB">Diccionario B</param>
        /// <param name="areEqualComparer">Método de comparación de los elementos de ambas colecciones</param>
        /// <returns>Si los elementos dentro del diccionario son iguales de acuerdo a las reglas especificadas por areEqualComparer</returns>
        public static bool GenericDictionariesAreEqual<TKey, TValue>(IDictionary<TKey, TValue> dictA,
                                                                             IDictionary<TKey, TValue> dictB,
                                                                             EqualComparison<TValue> areEqualComparer)
        {
            if ((object)dictA == (object)dictB) return true;
            if (dictA == null || dictB == null) return false;
            if (dictA.Count != dictB.Count) return false;

            foreach (var itemA in dictA)
            {
                TValue valuB;
                // TryGetValue avoids the KeyNotFoundException the indexer would throw.
                if (!dictB.TryGetValue(itemA.Key, out valuB)) return false;
                if (!areEqualComparer(itemA.Value, valuB)) return false;
            }

            return true;
        }

        /// <summary>
        /// Generic Value comparer
        /// </summary>
        public delegate bool EqualComparison<T>(T x, T y);
    }
}
