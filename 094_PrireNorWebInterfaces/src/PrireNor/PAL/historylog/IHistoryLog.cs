using System.Collections.Generic;
using System;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Interface HistoryLog
    /// </summary>
    public interface IHistoryLog
    {
        /// <summary>
        /// Adds the specified Action.
        /// </summary>
        /// <param name="action">The action.</param>
        void add(IScopeAction action);

        /// <summary>
        /// Adds the specified base entity.
        /// </summary>
        /// <param name="baseEntity">The base entity.</param>
        /// <param name="action">The action.</param>
        void add(IBaseEntity baseEntity, IScopeAction action);

        /// <summary>
        /// Rollbacks this scope.
        /// </summary>
        void rollback();

        /// <summary>
        /// Commits this scope.
        /// </summary>
        void commit();

        /// <summary>
        /// Determines whether [has check points].
        /// </summary>
        /// <returns>
        /// <c>true</c> if [has check points]; otherwise, <c>false</c>.
        /// </returns>
        bool hasCheckPoints();

        /// <summary>
        /// Gets the attribute Actions.
        /// </summary>
        /// <param name="attributeAction">The attribute action.</param>
        /// <returns>list of IScopeAction</returns>
        List<IScopeAction> getAttributeActions(String attributeAction);

        /// <summary>
        /// Gets the entity Actions.
        /// </summary>
        /// <param name="entName">Name of the ent.</param>
        /// <param name="surrogateKey">The surrogate key.</param>
        /// <returns>list ast</returns>
        List<IScopeAction> getEntityActions(String entName, long surrogateKey);

        /// <summary>
        /// Gets all Actions.
        /// </summary>
        /// <returns>list ast</returns>
        List<IScopeAction> getActions();

        /// <summary>
        /// Adds all the specified Actions.
        /// </summary>
        /// <param name="actions">The Actions.</param>
        void addAll(List<IScopeAction> actions);

        /// <summary>
        /// Clears this scope.
        /// </summary>
        void clear();

        /// <summary>
        /// Serial scope.
        /// </summary>
        void serialize();

        /// <summary>
        /// Gets id scope.
        /// </summary>
        /// <returns>idScope</returns>
        long getIdScope();

        /// <summary>
        /// Gets scope type.
        /// </summary>
        /// <returns>scopeType EScopeType</returns>
        EScopeType getScopeType();

        /// <summary>
        /// Gets checkpoints count.
        /// </summary>
        /// <value>The checkpoints count.</value>
        int getCheckpointsCount();

        /// <summary>
        /// Gets the adhoc attribute  actions filtered by surrogatekey .
        /// </summary>
        /// <param name="surrogateKey">The surrogate key.</param>
        /// <returns> list ast</returns>
        List<IScopeAction> GetAdhocAttributeActions(String surrogateKey);
        /// <summary>
        /// Changes are applied to the given entity rather than returned as a new one; the overloads
        /// differ in whether every recorded action, one action, or only the actions of a named fact
        /// are applied.
        /// </summary>
        void applyChanges(IBaseEntity entity);
        void applyChange(IBaseEntity entity, IScopeAction action);
        void applyFactChanges(IBaseEntity entity, String factName);

        /// <summary>
        /// Applies the log held by the given scope to the entity, using the supplied persistence
        /// manager, and returns the resulting entity.
        /// </summary>
        IBaseEntity applyHistoryLog(IScopeable scope, IBaseEntity ent, PrireNor.EntityManager.Persistence.PersistenceManager pm);

        /// <summary>
        /// Returns the entity with the changes recorded in the scope applied.
        /// </summary>
        IBaseEntity applyChangesByScope(IBaseEntity entity, IScopeable scope);

        /// <summary>
        /// Same as the two-argument overload, limited to the changes of the named fact.
        /// </summary>
        IBaseEntity applyChangesByScope(IBaseEntity ent, IScopeable scope, String factName);
    }
}
