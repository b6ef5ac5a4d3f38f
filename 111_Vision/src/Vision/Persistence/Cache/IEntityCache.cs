/*
 * Declares an entity cache: push objects, remove by instance or by type and id, get, flush.
 */
namespace Vision.Persistence.Cache
{
    /// <summary>
    /// Cache for entities.
    /// </summary>
    public interface IEntityCache
    {
        void Push(object obj);
        void Remove(object obj);
        void Remove(System.Type type, object id);
        void Remove<T>(object id);

        T Get<T>(object id);

        void Flush();
    }
}
