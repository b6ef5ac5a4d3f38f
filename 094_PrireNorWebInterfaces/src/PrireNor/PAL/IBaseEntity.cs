/*
 * Declares an entity instance that is also navigable as IXPathable and IPropertyNavigator. It is
 * identified by a long id, a Guid and an entity name, and it is tied to the PersistenceManager and
 * history log it works with. Its state flags (loaded, new, modified, deleted, retrieved,
 * persisting, Disabled) each have members of their own, and some have only a setter or only a
 * getter here. Changes come in from an IHistoryLog through applyChanges and applyFactChanges.
 * Relations are added by path and id or removed by xpath, with flags that choose whether history
 * log entries are made.
 */
using System;

namespace PrireNor.PAL
{
    /// <summary>
    /// An entity instance navigated by xpath (the entity manager's BaseEntity implements it).
    /// </summary>
    public interface IBaseEntity : IXPathable, IPropertyNavigator
    {
        long getId();

        Guid GetGuid();

        string getEntityName();

        string getSurrogateKey();

        int? getEntityType();

        int getIdEnt();

        Guid getGuidEnt();

        void SetGuid(Guid guid);

        void setId(long pId);

        string getClassName();

        bool isLoaded();

        void setLoaded(bool loaded);

        bool isNew();

        void setNew(bool isNew);

        void setModified(bool modified);

        PrireNor.EntityManager.Persistence.PersistenceManager getPersistenceManager();

        void setPersistenceManager(PrireNor.EntityManager.Persistence.PersistenceManager persistenceManager);

        historylog.IHistoryLog getHistoryLog();

        void setHistoryLog(historylog.IHistoryLog historyLog);

        void applyChanges(historylog.IHistoryLog histLog);

        void applyFactChanges(historylog.IHistoryLog histLog, string factName);

        /// <summary>
        /// The three flags choose whether a back-relation scope action is created, whether history
        /// log actions are created, and whether the relation is an attach.
        /// </summary>
        IBaseEntity addRelationWithId(string path, long id, bool createBackRelationScopeAction, bool createHistoryLogActions, bool isAttach);

        void removeRelation(string xpathRemove, bool deleteEntity, bool addHistoryLog);

        void RemoveImage(historylog.IScopeAction action);

        object CreateImage(string attributeName);

        string GetPropertyTypeString(string propertyName);

        void ClearFactValues();

        void delete();

        object getLocalizedValue(string attributeName, System.Globalization.CultureInfo culture = null);

        System.Collections.Generic.Dictionary<string, object> getVirtualBusinessKey();

        string GetFactOwnerEntityName(string factName);

        IBaseEntity clone(System.Collections.Hashtable reentrance);

        // State and system attributes as the entity manager's persistence and scopes use them (035).
        bool Disabled { get; set; }

        bool isDeleted();

        bool isModified();

        bool isVirtualEntity();

        void setRetrieved(bool retrieved);

        void setPersisting(bool persisting);

        void SetSystemAttributes();

        void SetSystemAttributes(string className, long id, IBaseEntity entity, historylog.IHistoryLog historyLog);

        void SetIdFinalEnitity(int IdFinalEntity);

        int GetIdFinalEntity();

        string GetFactOwnerAttribute(string factKey);

        bool ExistsFactOwnerAttribute(string factKey);
    }
}
