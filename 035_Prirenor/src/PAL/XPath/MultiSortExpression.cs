using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrireNor.PAL.Util;

using PrireNor.WFES.Query;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
    /// <summary>
    /// MultiSort allows to apply multiple sorting arguments to the expression provided
    /// BC-XPA-ONT- MULTI-ENTITY Changes for accept a Entity
    /// </summary>
    public class MultiSortExpression : AbstractXPathExpression
    {
        private object element;
        private string lastSortColumn;
        private List<object> sortColumns;

        /// <summary>
        /// Constructor of the Sorting Expression, third parameter will
        /// accept any parameters as long as they can be ToString()
        /// </summary>
        public MultiSortExpression(object element, string lastSortColumn, object[] groupedColumns)
        {
            constructor(element, lastSortColumn, groupedColumns);
        }

        /// <summary>
        /// Constructor of the Sorting Expression, third parameter will
        /// accept any parameters as long as they can be ToString()
        /// </summary>
        public MultiSortExpression(object element, string lastSortColumn, ArrayList groupedColumns)
        {
            constructor(element, lastSortColumn, groupedColumns.ToArray());
        }

        /// <summary>
        /// Constructor of the Sorting Expression, third parameter will
        /// accept any parameters as long as they can be ToString()
        /// </summary>
        private void constructor(object _element, string _lastSortColumn, IEnumerable<object> groupedColumns)
        {
            element = _element;
            // The sort may carry a direction, e.g. "name desc"; any second word other than "desc"
            // means ascending.
            lastSortColumn = XPathUtil.removeQuotes(_lastSortColumn);
            sortColumns = groupedColumns.ToList();
            if (element != null && !(element is ArrayList) && !(element is IBaseEntity))
            {
                // The type check comes after the fields are set, but the thrown exception discards
                // the object anyway.
                throw new Exception("Illegal Argument");
            }
        }

        /// <summary>
        /// Evaluates the Sorting Expression
        /// </summary>
        public override object eval()
        {
            ArrayList data;
            if ((data = element as ArrayList) != null)
            {
                //Sorting
                if (!String.IsNullOrEmpty(lastSortColumn) || sortColumns.Count > 0)
                {
                    // Sorting requires every item to be an IBaseEntity; ToArray with a type throws
                    // on any other element.
                    var items = (IBaseEntity[])data.ToArray(typeof(IBaseEntity));
                    var groupedColumns = new List<BaseEntityComparerUnit>();

                    // Each grouped column is used by its text; empty
                    // entries are skipped.
                    foreach (string unit in sortColumns.Select(c => c?.ToString()))
                    {
                        if (!string.IsNullOrEmpty(unit))
                        {
                            groupedColumns.Add(new BaseEntityComparerUnit(unit));
                        }
                    }

                    // Will throw if the last sort column is null while grouped columns exist,
                    // since only emptiness was checked above.
                    var sortingStrings = lastSortColumn.Split(' ');
                    var columnName = sortingStrings[0];
                    var ascendant = true;
                    if (sortingStrings.Length > 1)
                        ascendant = !string.Equals(sortingStrings[1], "desc", StringComparison.OrdinalIgnoreCase);
                    // Add the sort unit
                    if (!string.IsNullOrEmpty(columnName))
                        groupedColumns.Add(new BaseEntityComparerUnit(columnName, ascendant));

                    // Add the CreatedTime - Id constant sort units
                    groupedColumns.Add(new BaseEntityComparerUnit("baCreatedTime"));
                    // Creation time then id are appended as final tie-breakers so records that are
                    // equal on every given key still come out in a fixed order.
                    groupedColumns.Add(new BaseEntityComparerUnit("id"));

                    //Execute Sort
                    Array.Sort(items, new BaseEntityComparer(groupedColumns));
                    // A new list is returned; the caller's ArrayList stays in its original order.
                    data = new ArrayList(items);
                }

                return data;
            }
            else if (element is IBaseEntity)
            {
                // A single entity is returned as a one-item list so callers always get a list.
                return new ArrayList() { element };
            }
            else
            {
                return new ArrayList();
            }
        }
    }
}
