namespace PrireNor.PAL
{
    /// <summary>
    /// An object whose values and relations are read and written through xpaths (scopes, base
    /// entities, work items). The members are the ones EmptyXPathable and the scopes implement.
    /// </summary>
    public interface IXPathable : IPropertyNavigator
    {
        object getXPath(string path);

        void setXPath(string path, object value);

        IBaseEntity addRelation(string xpathRelation);

        IBaseEntity addRelation(string xpathRelation, long id);

        void removeRelation(string xpathRelation, bool deleteEntity);

        void RemoveImage(string xpathRelation, bool deleteEntity);

        IBaseEntity newCollectionItem(string path);

        void attachCollectionItem(string path, IBaseEntity item);

        void attachCollectionItems(string path, object itemsToAttach);

        void detachCollectionItem(string path, IBaseEntity item);

        void detachCollectionItems(string path, object itemsToRemove);

        void detachAllCollectionItems(string path);

        void deleteCollectionItem(string path, IBaseEntity item);

        void deleteCollectionItems(string path, object itemsToDelete);

        void deleteAllCollectionItems(string path);

        object getCollectionItemsFromFilter(string path, string filter);
    }
}
