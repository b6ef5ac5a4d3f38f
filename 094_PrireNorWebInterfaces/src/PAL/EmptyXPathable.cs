/*
 * Implements IXPathable and IPropertyNavigator with no behavior: every getter, lookup and factory
 * method returns null, containsAttribute returns false, and every set, attach, detach, delete and
 * remove method does nothing. Code that receives this object must null-check every value and every
 * entity it asks for.
 */
using PrireNor.PAL;

namespace PrireNor.Web.Interfaces.PAL
{
    public class EmptyXPathable : IXPathable, IPropertyNavigator
    {
        #region IXPathable Members

        /// <summary>
        /// Returns null for any path, including null or empty ones.
        /// </summary>
        public object getXPath(string path)
        {
            return null;
        }

        public void setXPath(string path, object value)
        {
        }

        /// <summary>
        /// Creates nothing, so callers get null instead of a new relation entity.
        /// </summary>
        public IBaseEntity addRelation(string xpathRelation)
        {
            return null;
        }

        /// <summary>
        /// Ignores the id as well and returns null.
        /// </summary>
        public IBaseEntity addRelation(string xpathRelation, long id)
        {
            return null;
        }

        public void removeRelation(string xpathRelation, bool deleteEntity)
        {
        }

        public void RemoveImage(string xpathRelation, bool deleteEntity)
        {
        }

        /// <summary>
        /// No item is created, so the null result must be checked before use.
        /// </summary>
        public IBaseEntity newCollectionItem(string path)
        {
            return null;
        }

        public void attachCollectionItem(string path, IBaseEntity item)
        {
        }

        public void attachCollectionItems(string path, object itemsToAttach)
        {
        }

        public void detachCollectionItem(string path, IBaseEntity item)
        {
        }

        public void detachCollectionItems(string path, object itemsToRemove)
        {
        }

        public void detachAllCollectionItems(string path)
        {
        }

        public void deleteCollectionItem(string path, IBaseEntity item)
        {
        }

        public void deleteCollectionItems(string path, object itemsToDelete)
        {
        }

        public void deleteAllCollectionItems(string path)
        {
        }

        /// <summary>
        /// Applies no filter and returns null rather than an empty collection.
        /// </summary>
        public object getCollectionItemsFromFilter(string path, string filter)
        {
            return null;
        }

        public object GetPropertyValue(string propertyName)
        {
            return null;
        }

        public void SetPropertyValue(string propertyName, object newValue)
        {
        }

        /// <summary>
        /// Reports every property as absent, which matches GetPropertyValue returning null.
        /// </summary>
        public bool containsAttribute(string propertyName)
        {
            return false;
        }

        #endregion
    }
}
