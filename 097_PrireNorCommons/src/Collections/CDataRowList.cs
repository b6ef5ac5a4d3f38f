/*
 * A CList of DataRow whose constructors pass capacity, sequence or array to CList. One extra
 * constructor copies a DataRowCollection through ListUtils.AddRange, which type-checks each entry
 * and throws ArrayTypeMismatchException on a non-DataRow.
 */
using System.Collections.Generic;
using System.Data;

namespace PrireNor.Commons.Collections
{
    public class CDataRowList : CList<DataRow>
    {
        #region Constructors

        public CDataRowList()
            : base()
        {
        }
        public CDataRowList(int capacity)
            : base(capacity)
        {
        }
        public CDataRowList(IEnumerable<DataRow> collection)
            : base(collection)
        {
        }
        public CDataRowList(params DataRow[] aoValues)
            : base(aoValues)
        {
        }
        public CDataRowList(DataRowCollection aoValues)
        {
            ListUtils.AddRange(this, aoValues);
        }

        #endregion
    }
}
