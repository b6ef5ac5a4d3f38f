namespace PrireNor.EntityManager.Persistence
{
    /// <summary>
    /// The entity manager's persistence manager, as the history log receives it
    /// (PersistenceManagerEM implements it).
    /// </summary>
    public interface PersistenceManager
    {
    }
}
