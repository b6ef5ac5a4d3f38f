using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.Documentation
{
    /// <summary>
    /// A list of attribute values forming one row, with lookup by extended attribute id.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("TableRowValues, Count = {Count}")]
    public class TableRowValues : List<ExtendedAttributeValue>, ICloneable
    {
        /// <summary>
        /// Gets the <see cref="PrireNor.PM.BusinessEntities.Documentation.ExtendedAttributeValue"/> with the specified extended attribute id.
        /// </summary>
        public ExtendedAttributeValue this[Guid extendedAttributeId]
        {
            get { return this.GetItem(extendedAttributeId); }
        }

        /// <summary>
        /// Gets the item.
        /// </summary>
        /// <param name="extendedAttributeId">The extended attribute id.</param>
        /// <returns></returns>
        public ExtendedAttributeValue GetItem(Guid extendedAttributeId)
        {
            // Stays null when no entry matches, so callers must handle a null result, including
            // for an empty row.
            ExtendedAttributeValue item = null;

            foreach (ExtendedAttributeValue tempItem in this)
            {
                // Linear scan; with duplicate ids only the first match in list order is returned.
                if (tempItem.ExtendedAttributeId.CompareTo(extendedAttributeId) == 0)
                {
                    item = tempItem;
                    break;
                }
            }

            return item;
        }

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            var tableRowValue = new TableRowValues();

            foreach (ExtendedAttributeValue item in this)
            {
                // Each entry is cloned, so editing the copy's values leaves this row unchanged.
                tableRowValue.Add(item.Clone());
            }

            return tableRowValue;
        }

        #endregion
    }
}
