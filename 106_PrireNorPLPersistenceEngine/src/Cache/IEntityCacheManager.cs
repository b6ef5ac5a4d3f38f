/*
 * Contract for an entity cache: the persistence manager looks entities up by key first and pushes
 * freshly loaded ones.
 */
namespace PrireNor.PL.PersistenceEngine.Cache
{
    public interface IEntityCacheManager 
    {
        void Push<T>(object obj);

        T Get<T>(object key);

        void Remove(object obj);

        void Remove<T>(object id);

        void Remove(System.Type type, object id);

        void Flush();
	}
}
