using PrireNor.PAL.BeanUtils;
using System.Text;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.PAL
{

    /// <summary>
    /// This class makes the Objects implement IComparable
    /// </summary>
    class PrirenorArrayListComparer: IComparer
    {
        readonly string comparerxpath = null;

        public PrirenorArrayListComparer(string comparerXpath)
        {
            comparerxpath = comparerXpath; 
        }

        #region Comparer Interface Implementation
        /// <summary>
        /// Compares the specified a.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        public int Compare(Object a, Object b)
        {

            // Null elements sort before non-null ones, and two nulls compare as equal.
            if (a == null || b == null)
                return CompareAgainstNullObject(a, b);
            
            var baseA = a as IBaseEntity;
            var baseB = b as IBaseEntity;

            if(baseA != null && baseB != null)
            {
                var e = baseA.getXPath(comparerxpath);
                var f = baseB.getXPath(comparerxpath);

                // Entities whose xpath value is null sort first, following the same rule as null
                // elements.
                if (e == null || f == null)
                    return CompareAgainstNullObject(e, f);

                // The xpath value must implement IComparable and be comparable with the other
                // value; mixed types throw.
                return ((IComparable)e).CompareTo(f);
            }
            
            // When either element is not an IBaseEntity, this returns -1 whatever the order of the
            // arguments, so sorting a list that mixes types gives no stable ordering.
            return -1;
            
        }

        /// <summary>
        /// Compares against null object.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        private int CompareAgainstNullObject(object a, object b)
        {
            int result = -1;
            if (a == null && b == null)
                result = 0;
            if (a == null && b != null)
                result = -1;
            if (a != null && b == null)
                result = 1;

            return result;
        }
        #endregion
    }

    
    /// <summary>
    /// This extends the ArrayList and it's a list of elements that can implement IBaseEntity, IXPathable, IExpressionable
    /// </summary>
    [Serializable]
    public class PrirenorArrayList : ArrayList
    {
        #region Constructors

        private PrirenorArrayList(ArrayList arrayList)
            : base(arrayList)
        {
        }

        private PrirenorArrayList() : base()
        {
        }
        #endregion

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("[");
            for (int i = 0; i < Count; i++)
            {
                if (i > 0)
                {
                    // A comma is added only when the previous element printed as a non-empty
                    // string, so an empty element adds no separator after it; for example
                    // ["a","","b"] prints as [a,b].
                    if (!string.IsNullOrEmpty((this[i - 1] ?? "null").ToString()))
                        sb.Append(",");
                }

                sb.Append(this[i] == null ? @"null".ToString() : this[i].ToString());
            }
            sb.Append("]");

            return sb.ToString();
        }

        /// <summary>
        /// Sizes this instance.
        /// </summary>
        /// <returns></returns>
        public int size()
        {
            return Count;
        }

        /// <summary>
        /// Gets the specified pos.
        /// </summary>
        /// <param name="pos">The pos.</param>
        /// <returns></returns>
        public object get(int pos)
        {
            return this[pos];
        }

                
        /// <summary>
        /// Filters the specified filter.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        public PrirenorArrayList filter(string filter)
        {
            return new PrirenorArrayList(BAPropertyUtils.filterCollection(this, filter));
        }
        

        /// <summary>
        /// Sorts the specified sorting X path.
        /// </summary>
        /// <param name="sortingXPath">The sorting X path.</param>
        /// <returns></returns>
        public PrirenorArrayList sort(string sortingXPath)
        {
            //it is necessary to convert to PrirenorArrayList again
            var result = new PrirenorArrayList(this);
            // The sort runs on a copy, so this list keeps its order; ArrayList.Sort is not stable,
            // so equal keys may change places.
            result.Sort(new PrirenorArrayListComparer(sortingXPath));
            return result;
        }

        /// <summary>
        /// Create a PrirenorArrayListWrapper
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static PrirenorArrayList CreateWrapper(ArrayList result)
        {
            return new global::PrireNor.PAL.PrirenorArrayList(result);
        }

        /// <summary>
        /// Create an empty PrirenorArrayList
        /// </summary>
        /// <returns></returns>
        public static PrirenorArrayList CreateEmptyArray()
        {
            return new global::PrireNor.PAL.PrirenorArrayList();
        }

        /// <summary>
        /// Nested ArrayLists are wrapped recursively; elements that are not ArrayLists, and lists
        /// already wrapped, are returned as they are.
        /// </summary>
        public static object CreateWrapperIfArray(object result)
        {
            if (result == null) return result;
            if (result is PrirenorArrayList)
                return result;

            var arrayList = result as ArrayList;
            if (arrayList != null)
            {
                var wrapper=new PrirenorArrayList();
                foreach (var element in arrayList)
                {
                    wrapper.Add(CreateWrapperIfArray(element));
                }
                return wrapper;
            }
            return result;
        }

        /// <summary>
        /// Distinct returns the distinct values from subarray of values defined by an entity attribute
        /// Since it is a PrirenorArrayList of entities, the xpath contains only the
        /// attribute: PrirenorArrayList.distinct("attributeName")
        /// i.e.  Cases.distinct("status") --> ArrayList of the distinct values of the attribute status given the array cases
        /// </summary>
        /// <param name="xpath"></param>
        public ArrayList distinct(string xpath)
        {
            ArrayList result = new ArrayList();
            
            // An empty or null xpath gives an empty list instead of an error.
            if (!string.IsNullOrEmpty(xpath))
            {
                var values = GetValuesByXpath(xpath);
                // Distinct uses each value's Equals and GetHashCode; elements that are not
                // entities are skipped, but entities with a null value add a null entry.
                result.AddRange(values.Distinct().ToList());
            }

            return result;
        }
        /// <summary>
        /// Sum returns the sum of the values defined by an entity attribute
        /// Since it is a PrirenorArrayList of entities, the xpath contains only the
        /// attribute: PrirenorArrayList.sum("attributeName")
        /// Values that cannot be converted to decimal count as zero
        /// </summary>
        /// <param name="xpath"></param>
        public object sum(string xpath)
        {
            decimal value = 0;
            if (!string.IsNullOrEmpty(xpath))
            {
                var values = GetValuesByXpath(xpath);
                // Values that are null or do not parse as decimal count as zero; for example "5",
                // null and "x" sum to 5. The result is always a decimal, even on an empty list.
                value = values.Sum(x => ConvertValueToDecimal(x));
            }
            return value;
        }


        private List<object> GetValuesByXpath(string xpath)
        {
            var values = new List<object>();
            foreach (var element in this)
            {
                if (element is IBaseEntity baseEntity)
                    values.Add(baseEntity.getXPath(xpath));
            }

            return values;
        }

        private decimal ConvertValueToDecimal(object value)
        {
            decimal result = 0;

            // Parsing uses the current culture, so "1,5" can be read differently depending on the
            // server locale.
            if (value == null || (value != null && !decimal.TryParse(value.ToString(), out result))) return decimal.Zero;
            return result;
        }

    }
}
