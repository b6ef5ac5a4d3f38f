/*
 * Orders BaseEntity objects by a list of sort columns. For each column it reads the value at that
 * column's XPath on both entities and compares them, moving to the next column only on a tie.
 * Callers fill Columns before sorting.
 */
using System;
using System.Collections.Generic;
using PrireNor.EntityManager.Entities;

namespace PrireNor.Render.JQuery.Metadata.Entities
{
    internal class EntityComparer : IComparer<BaseEntity>
    {
        #region IComparer<Entity> Members

        /// <summary>
        /// Columns are applied in list order. With an empty list, Compare returns 0, since both
        /// compare and xAscending stay 0.
        /// </summary>
        List<SortColumn> _columns = new List<SortColumn>();
        public List<SortColumn> Columns
        {
            get
            {
                return _columns;
            }
        }

        public int Compare(BaseEntity x, BaseEntity y)
        {

            int compare = 0;
            int xAscending = 0;

            foreach (SortColumn col in _columns)
            {

                // This is applied after the loop, so the sign follows the column where the loop
                // stopped.
                xAscending = (col.Ascending == true ? 1 : -1);

                var xValue = x.getXPath(col.ColumnXPath);
                var yValue = y.getXPath(col.ColumnXPath);

                #region XPath Values normalization
               
                var xEntity = xValue as BaseEntity;

                if (xValue == null && yValue == null)
                {
                    continue;
                }
                // A null value counts as larger before the direction is applied. With an ascending
                // column, a null x gives 1 and sorts after y; with a descending one it gives -1
                // and sorts first.
                if (xValue == null)
                {
                    compare = 1;
                    break;
                }
                if (yValue == null)
                {
                    compare = -1;
                    break;
                }

                // Normalize to datatype
                if (xEntity != null)
                {
                    // Entity references are compared by id, which requires that y at this XPath is
                    // also a BaseEntity.
                    xValue = xEntity.id;
                    yValue = ((BaseEntity)yValue).id;
                }
  
                #endregion
                
                // A value that is not IComparable leaves compare at 0, so it ties and the next
                // column decides.
                var comparable = xValue as IComparable;
                if (comparable != null)
                {
                    compare = comparable.CompareTo(yValue);
                }
                if (compare != 0)
                {
                    break;
                }

            }

            compare = compare * xAscending;
            return compare;
        }

        #endregion
    }


}
