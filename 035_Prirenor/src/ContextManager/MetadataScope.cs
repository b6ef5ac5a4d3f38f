/*
 * Provides a read-only scope over an entity's metadata, where the entity is identified by a Guid.
 * Reads go through getXPath with this scope as the navigation root. GetPropertyValue answers only
 * reserved context words, by loading them through the shared context manager with this scope's
 * persistence manager. Every mutating override throws ApplicationException. The case id and scope
 * definition throw ScopeNotFoundException, and commit and commitData do nothing, so no history log
 * is ever applied. The root entity is resolved from the Guid on first request and then kept.
 */
using System;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Web.Interfaces.ContextManager;

namespace PrireNor.ContextManager
{
    /// <summary>
    /// Scope that correspond to the metadata of the entity (without data).
    /// </summary>
    internal class MetadataScope : GenericScope, IScopeable, IXPathable, IPropertyNavigator
    {
        /// <summary>
        /// The entity Guid that GetRootEntity resolves to a numeric id.
        /// </summary>
        readonly Guid _entity;
        private CEntity _rootEntity;

        #region IScopeable
        public int IdCase { get { throw new ScopeNotFoundException("Invalid Scope. Can't get idCase from MetadataScope. IdScope: " + Id); } }

        public IScopeDefinition Definition { get { throw new ScopeNotFoundException("Invalid Scope. Can't get Scope Definition from MetadataScope. IdScope: " + Id); } }
        #endregion

        public override EScopeType ScopeType { get { return EScopeType.TYPE_METADATA; } }

        public MetadataScope(long idScope, Guid entity)
            : base(idScope)
        {
            _entity = entity;
        }

        #region IXPathable
        /// <summary>
        /// Overridden as no-ops so the base versions, which apply and commit the history log, never
        /// run here.
        /// </summary>
        public override void commit() { }
        public override void commitData() { }

        /// <summary>
        /// Always returns null, because no entity instance backs this scope.
        /// </summary>
        public IBaseEntity getBaseEntity(bool throwOnError = true)
        {
            return null;
        }

        public override object getXPath(string xpath)
        {
            // Evaluates the expression with this scope as the root of the path.
            return XPathUtil.evaluateXPath(this, xpath);
        }

        public override void setXPath(string xpath, object oValue)
        {
            throw new ApplicationException("This is a readonly scope.");
        }

        public override IBaseEntity addRelation(string path)
        {
            throw new ApplicationException("This is a readonly scope.");
        }

        public override IBaseEntity addRelation(string xpathRelation, long id)
        {
            throw new ApplicationException("This is a readonly scope.");
        }

        public override void removeRelation(string xpathRemove,  bool deleteEntity)
        {
            throw new ApplicationException("This is a readonly scope.");
        }

        public void RemoveImage(string xpathRelation, bool deleteEntity)
        {
            throw new ApplicationException("This is a readonly scope.");
        }

        public override IBaseEntity newCollectionItem(string path)
        {
            throw new ApplicationException("This is a readonly scope.");
        }

        public override void attachCollectionItem(string path, IBaseEntity item)
        {
            throw new ApplicationException("This is a readonly scope.");
        }

        public override void attachCollectionItems(string path, Object itemsToAttach)
        {
            throw new ApplicationException("This is a readonly scope.");
        }

        public override void detachCollectionItem(string path, IBaseEntity item)
        {
            throw new ApplicationException("This is a readonly scope.");
        }

        public override void detachCollectionItems(string path, Object itemsToRemove)
        {
            throw new ApplicationException("This is a readonly scope.");
        }

        public override void detachAllCollectionItems(string path)
        {
            throw new ApplicationException("This is a readonly scope.");
        }

        public override void deleteCollectionItem(string path, IBaseEntity item)
        {
            throw new ApplicationException("This is a readonly scope.");
        }

        public override void deleteCollectionItems(string path, Object itemsToDelete)
        {
            throw new ApplicationException("This is a readonly scope.");
        }

        public override void deleteAllCollectionItems(string path)
        {
            throw new ApplicationException("This is a readonly scope.");
        }

        public override object getCollectionItemsFromFilter(string path, string filter)
        {
            throw new ApplicationException("this is a readonly scope.");
        }
        #endregion

        /// <summary>
        /// Unlike the base, which returns null, this returns a factory-built manager so that
        /// reserved words can be loaded.
        /// </summary>
        protected internal override PersistenceManager GetPersistenceManager()
        {
            return PersistenceManagerFactory.getPersistenceManager(this);
        }

        #region IPropertyNavigator
        /// <summary>
        /// Names outside BAContextManager.ReservedWords always return null, since the scope holds
        /// no attribute data.
        /// </summary>
        public override object GetPropertyValue(string name)
        {
            if (EntityManager.Entities.BAContextManager.ReservedWords.Contains(name))
                return PrirenorContextManager.LoadBAContext(GetPersistenceManager(), name);
            return null;
        }

        public override void SetPropertyValue(string name, object value)
        {
            throw new ApplicationException("This is a readonly scope.");
        }

        /// <summary>
        /// Always false, consistent with GetPropertyValue returning nothing for ordinary names.
        /// </summary>
        public override bool containsAttribute(string name)
        {
            return false;
        }

        /// <summary>
        /// Caches the entity after the first successful lookup. A null result is not cached, so the
        /// lookup repeats on the next call.
        /// </summary>
        internal CEntity GetRootEntity()
        {
            if (_rootEntity == null)
            {
                int entityId = CEntityManager.GetEntityIdFromGuid(_entity);
                _rootEntity = CEntityManager.GetEntity(entityId);
            }
            return _rootEntity;
        }
        #endregion
    }
}
