namespace PrireNor.Render.JQuery.Model.Data
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    using PrireNor.PAL;

    /// <summary>
    /// Data storer for many to many unidirectional relations without filter.
    /// </summary>
    internal class MxMUnidirectionalRelationWithoutFilterDataStorer : AbstractDataStorer
    {
        /// <summary>
        /// Save entity valueTo to current XPathContext
        /// </summary>
        /// <param name="xpathable">Xpathable data source</param>
        /// <param name="valueTO">MxMUnidirectional relation without filter valueTO.</param>
        public override void SaveData(IXPathable xpathable, IValueTO valueTO)
        {
            // Brings the relation at the xpath in line with the id list in the value: ids missing
            // from the list are detached, and new ids are added.
            MxMUnidirectionalRelationWithoutFilterValueTO relationInfo = (MxMUnidirectionalRelationWithoutFilterValueTO)valueTO;
            string xpathRelation = relationInfo.Xpath;
            List<int> newItems = relationInfo.Value;
            // Reads the relation with its original xpath, filters included, before the filters are
            // stripped for writing.
            IEnumerable<IBaseEntity> currentItems = this.GetXpathCurrentItemsList(xpathable, xpathRelation);
            IEnumerable<IBaseEntity> itemsToDelete = this.GetItemsToDelete(currentItems, newItems);
            // Example: current ids {1,2}, new ids [2,3]: entity 1 is detached and id 3 is added.
            // With an empty new list, every current item is detached.
            IEnumerable<int> itemsToAdd = this.GetItemsToAdd(newItems, currentItems);

            // Example: "Order.Items[id=5]" becomes "Order.Items". Bracketed filters are removed
            // because detach and add work on the plain collection path.
            xpathRelation = Regex.Replace(xpathRelation, @"\[[A-Za-z0-9.=""']*\]", string.Empty);

            // Remove existing items
            RemoveItemsToRelation(xpathable, xpathRelation, itemsToDelete);

            // Add new items.
            AddItemsToRelation(xpathable, xpathRelation, itemsToAdd);
        }

        /// <summary>
        /// Get a the current items in a relation using an XPath.
        /// </summary>
        /// <param name="xpathable">The XPathable Data</param>
        /// <param name="xpath">The XPath to the required data</param>
        /// <returns>The current items in a relation using an XPath.</returns>
        private IEnumerable<IBaseEntity> GetXpathCurrentItemsList(IXPathable xpathable, string xpath)
        {
            object currentList = xpathable.getXPath(xpath);
            if (currentList != null)
            {
                // A single-valued result is wrapped, so a relation with one item is treated like a
                // one-element list.
                if (currentList is ArrayList)
                {
                    return ((ArrayList)currentList).Cast<IBaseEntity>().ToList();
                }
                else
                {
                    return new List<IBaseEntity> { (IBaseEntity)currentList };
                }
            }
            else
            {
                return new List<IBaseEntity>();
            }
        }

        /// <summary>
        /// Fetches all the current item Ids in a relation using an XPath.
        /// </summary>
        /// <param name="currentItems">The current items in a relation using an XPath</param>
        /// <returns>All item IDs</returns>
        private IEnumerable<long> GetCurrentItemsIds(IEnumerable<IBaseEntity> currentItems)
        {
            List<long> currentItemsIds = new List<long>();
            foreach (IBaseEntity item in currentItems)
            {
                currentItemsIds.Add(item.getId());
            }

            return currentItemsIds;
        }

        /// <summary>
        /// Get the existing items to delete from the relation.
        /// </summary>
        /// <param name="currentItems">The current items in a relation using an XPath</param>
        /// <param name="newItems">The new items to be associated to the relation.</param>
        /// <returns>The existing items to delete from the relation</returns>
        private IEnumerable<IBaseEntity> GetItemsToDelete(IEnumerable<IBaseEntity> currentItems, IEnumerable<int> newItems)
        {
            List<IBaseEntity> itemsToDelete = new List<IBaseEntity>();
            if (currentItems != null)
            {
                foreach (IBaseEntity currentItem in currentItems)
                {
                    // Entity ids are long; the conversion throws for ids outside the Int32 range.
                    if (!newItems.Contains(System.Convert.ToInt32(currentItem.getId())))
                    {
                        itemsToDelete.Add(currentItem);
                    }
                }
            }

            return itemsToDelete;
        }

        /// <summary>
        /// Get the inexisting items to add to the relation.
        /// </summary>
        /// <param name="newItems">The new items to be associated to the relation.</param>
        /// <param name="currentItemsIds">The current items in a relation using an XPath</param>
        /// <returns>The inexisting items to add to the relation.</returns>
        private IEnumerable<int> GetItemsToAdd(IEnumerable<int> newItems, IEnumerable<IBaseEntity> currentItemsIds)
        {
            // Duplicate ids in the new list pass this filter more than once, so they are added
            // more than once.
            return newItems.Where(p => currentItemsIds.All(p2 => System.Convert.ToInt32(p2.getId()) != p));
        }

        /// <summary>
        /// Remove the items to be deleted from the relation.
        /// </summary>
        /// <param name="xpathable">The xpathable data</param>
        /// <param name="xpath">The xpath location of the the relation</param>
        /// <param name="itemsToDelete">The items that must be deleted.</param>
        private static void RemoveItemsToRelation(IXPathable xpathable, string xpath, IEnumerable<IBaseEntity> itemsToDelete)
        {
            foreach (IBaseEntity item in itemsToDelete)
            {
                xpathable.detachCollectionItem(xpath, item);
            }
        }

        /// <summary>
        /// Add the items to the relation.
        /// </summary>
        /// <param name="xpathable">The xpathable data</param>
        /// <param name="xpath">The xpath location of the the relation</param>
        /// <param name="itemsToAdd">The items to add to the relation.</param>
        private static void AddItemsToRelation(IXPathable xpathable, string xpath, IEnumerable<int> itemsToAdd)
        {
            foreach (int item in itemsToAdd)
            {
                xpathable.addRelation(xpath, item);
            }
        }
    }
}
