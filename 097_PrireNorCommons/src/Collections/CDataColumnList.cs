using System;
using System.Collections.Generic;
using System.Data;

namespace PrireNor.Commons.Collections
{
    /// <summary>
    /// List of DataColumn that matches columns by ColumnName, ignoring case with the invariant
    /// culture, so "ID" and "Id" count as the same column in ContainsByName and in both nested
    /// comparers.
    /// </summary>
    public class CDataColumnList : CList<DataColumn>
    {
        #region Constructors

        public CDataColumnList()
            : base()
        {
        }
        public CDataColumnList(int capacity)
            : base(capacity)
        {
        }
        public CDataColumnList(IEnumerable<DataColumn> collection)
            : base(collection)
        {
        }
        public CDataColumnList(params DataColumn[] aoValues)
            : base(aoValues)
        {
        }
        /// <summary>
        /// DataColumnCollection is not generic, so each entry goes through the type-checked
        /// ListUtils.AddRange. Columns keep the collection's order, and a null collection throws
        /// ArgumentNullException.
        /// </summary>
        public CDataColumnList(DataColumnCollection aoValues)
        {
            ListUtils.AddRange(this, aoValues);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a value indicating whether a column exists in the DataColumnCollection using specified column name.
        /// </summary>
        public bool ContainsByName(string sName)
        {
            // Use the Exists method to find a specified column by its name
            return Exists(DataColumnNameEquals(sName));
        }
        /// <summary>
        /// Returns a value indicating whether a column exists in the DataColumnCollection using specified column name.
        /// </summary>
        public bool ContainsByName(DataColumn oObj)
        {
            // Use the Exists method to find a specified column by its name
            return ContainsByName(oObj.ColumnName);
        }
        /// <summary>
        /// Returns a Predicate used to find a DataColumn by its name
        /// </summary>
        public static Predicate<DataColumn> DataColumnNameEquals(string sName)
        {
            // Define the delegate
            return delegate(DataColumn oColumn) { return string.Compare(oColumn.ColumnName, sName, StringComparison.InvariantCultureIgnoreCase) == 0; };
        }

        #endregion

        #region Inner classes

        /// <summary>
        /// Defines a DataColumn comparer used to sort a list of DataColumn.
        /// </summary>
        public class DataColumnComparerByName : IComparer<DataColumn>
        {
            /// <summary>
            /// Compare checker.
            /// </summary>
            /// <param name="obj1"></param>
            /// <param name="obj2"></param>
            /// <returns></returns>
            public int Compare(DataColumn obj1, DataColumn obj2)
            {
                // Validate parameters
                if (obj1 == null && obj2 == null) { return 0; }
                // Nulls sort before any column, and two nulls compare equal. Sorting a list with
                // null entries is therefore stable in where the nulls end up.
                if (obj1 == null) { return -1; }
                if (obj2 == null) { return 1; }

                // Compare to names
                return string.Compare(obj1.ColumnName, obj2.ColumnName, StringComparison.InvariantCultureIgnoreCase);
            }

            /// <summary>
            /// Singleton
            /// </summary>
            public static DataColumnComparerByName Instance = new DataColumnComparerByName();
        }

        /// <summary>
        /// Defines a DataColumn equality comparer by its name
        /// </summary>
        public class DataColumnEqualityComparerByName : IEqualityComparer<DataColumn>
        {
            /// <summary>
            /// Equals checker.
            /// </summary>
            /// <param name="obj1"></param>
            /// <param name="obj2"></param>
            /// <returns></returns>
            public bool Equals(DataColumn obj1, DataColumn obj2)
            {
                // Validate parameters
                if (obj1 == null && obj2 == null) { return true; };
                // Null equals only null here. GetHashCode throws ArgumentNullException for null,
                // so a hash-based set or dictionary using this comparer cannot hold a null column.
                if (obj1 == null || obj2 == null) { return false; };

                // Compare to names
                return string.Compare(obj1.ColumnName, obj2.ColumnName, StringComparison.InvariantCultureIgnoreCase) == 0;
            }

            /// <summary>
            /// Hash method delegated to column name.
            /// </summary>
            public int GetHashCode(DataColumn obj)
            {
                // Validate values
                if (obj == null) { throw new ArgumentNullException(); }

                // Return object to compare names
                return obj.ColumnName.ToUpper().GetHashCode();
            }

            /// <summary>
            /// Singleton
            /// </summary>
            public static DataColumnEqualityComparerByName Instance = new DataColumnEqualityComparerByName();
        }

        #endregion
    }
}
