/*
 * Declares the entity manager's persistence operations. It covers finding or creating an entity by
 * class name and id, persisting and deleting, and listing entities by entity id or name with a
 * filter expression. It also covers applying a history log to one entity, to a list, to a fact, or
 * as a whole log. IBaseEntity hands out and accepts this interface through getPersistenceManager
 * and setPersistenceManager.
 */
namespace PrireNor.EntityManager.Persistence
{
    /// <summary>
    /// The entity manager's persistence manager, as the history log receives it
    /// (PersistenceManagerEM implements it).
    /// </summary>
    public interface PersistenceManager
    {
        PrireNor.PAL.IBaseEntity find(string className, long id);

        PrireNor.PAL.IBaseEntity applyHistoryLog(PrireNor.PAL.IBaseEntity entity);

        void apply(PrireNor.PAL.historylog.IHistoryLog histLog);

        PrireNor.PAL.IBaseEntity addNewInstance(string className, long id);

        void setGenericScope(object scope);

        bool persist(PrireNor.PAL.IBaseEntity entity);

        void deleteEntity(PrireNor.PAL.IBaseEntity entity);

        System.Collections.ArrayList getEntities(int idEnt, string filterExpression);

        System.Collections.ArrayList getEntities(string entName, string filterExpression);

        System.Collections.ArrayList getEntities(string entName, string filterExpression, int maxRows, bool ShowDisabledInstances);

        System.Collections.ArrayList applyHistoryLog(System.Collections.ArrayList lst);

        void applyHistoryLogToFact(PrireNor.PAL.IBaseEntity entity, string factName);
    }
}
