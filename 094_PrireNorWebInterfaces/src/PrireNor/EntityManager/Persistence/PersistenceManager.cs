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
    }
}
