using System;
using System.Collections.Generic;
using System.Data;

namespace PrireNor.Commons.Collections
{
    /// <summary>
    /// List of DataTable that matches tables by TableName, ignoring case with the invariant
    /// culture, so "Orders" and "ORDERS" count as the same table.
    /// </summary>
    public class CDataTableList : CList<DataTable>
    {
        #region Constructors

        public CDataTableList()
            : base()
        {
        }
        public CDataTableList(int capacity)
            : base(capacity)
        {
        }
        public CDataTableList(IEnumerable<DataTable> collection)
            : base(collection)
        {
        }
        public CDataTableList(params DataTable[] aoValues)
            : base(aoValues)
        {
        }
        /// <summary>
        /// DataTableCollection is not generic, so each entry goes through the type-checked
        /// ListUtils.AddRange. Tables keep the collection's order, and a null collection throws
        /// ArgumentNullException.
        /// </summary>
        public CDataTableList(DataTableCollection aoValues)
        {
            ListUtils.AddRange(this, aoValues);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a value indicating whether a table exists in the DataTableCollection using specified table name.
        /// </summary>
        public bool ContainsByName(string sName)
        {
            // Use the Exists method to find a specified table by its name
            return Exists(DataTableNameEquals(sName));
        }
        /// <summary>
        /// Returns a value indicating whether a table exists in the DataTableCollection using specified table name.
        /// </summary>
        public bool ContainsByName(DataTable oObj)
        {
            // Use the Exists method to find a specified table by its name
            return ContainsByName(oObj.TableName);
        }
        /// <summary>
        /// Returns a Predicate used to find a DataTable by its name
        /// </summary>
        public static Predicate<DataTable> DataTableNameEquals(string sName)
        {
            // Define the delegate
            return delegate(DataTable oTable) { return string.Compare(oTable.TableName, sName, StringComparison.InvariantCultureIgnoreCase) == 0; };
        }

        #endregion

        #region Inner classes

        /// <summary>
        /// Defines a DataTable comparer used to sort a list of DataTable.
        /// </summary>
        public class DataTableComparerByName : IComparer<DataTable>
        {
            /// <summary>
            /// Compare checker.
            /// </summary>
            /// <param name="obj1"></param>
            /// <param name="obj2"></param>
            /// <returns></returns>
            public int Compare(DataTable obj1, DataTable obj2)
            {
                // Validate parameters
                if (obj1 == null && obj2 == null) { return 0; }
                // Nulls sort before any table, and two nulls compare equal.
                if (obj1 == null) { return -1; }
                if (obj2 == null) { return 1; }

                // Compare to names
                return string.Compare(obj1.TableName, obj2.TableName, StringComparison.InvariantCultureIgnoreCase);
            }

            /// <summary>
            /// Singleton
            /// </summary>
            public static DataTableComparerByName Instance = new DataTableComparerByName();
        }

        /// <summary>
        /// Defines a DataTable equality comparer by its name
        /// </summary>
        public class DataTableEqualityComparerByName : IEqualityComparer<DataTable>
        {
            /// <summary>
            /// Equals checker.
            /// </summary>
            /// <param name="obj1"></param>
            /// <param name="obj2"></param>
            /// <returns></returns>
            public bool Equals(DataTable obj1, DataTable obj2)
            {
                // Validate parameters
                if (obj1 == null && obj2 == null) { return true; };
                // Null equals only null here. GetHashCode throws ArgumentNullException for null,
                // so hash-based containers using this comparer cannot hold a null table.
                if (obj1 == null || obj2 == null) { return false; };

                // Compare to names
                return string.Compare(obj1.TableName, obj2.TableName, StringComparison.InvariantCultureIgnoreCase) == 0;
            }

            /// <summary>
            /// Hash method delegated to table name.
            /// </summary>
            public int GetHashCode(DataTable obj)
            {
                // Validate values
                if (obj == null) { throw new ArgumentNullException(); }

                // Return object to compare names
                return obj.TableName.ToUpper().GetHashCode();
            }

            /// <summary>
            /// Singleton
            /// </summary>
            public static DataTableEqualityComparerByName Instance = new DataTableEqualityComparerByName();
        }

        #endregion
    }
}
