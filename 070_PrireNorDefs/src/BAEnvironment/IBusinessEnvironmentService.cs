/*
 * Looks up business environments by id, the current one, or all of them, and resets a cache.
 */
namespace PrireNor.Defs.BAEnvironment
{
    public interface IBusinessEnvironmentService
    {
        BusinessEnvironment GetEnvironment(int id);

        BusinessEnvironment GetCurrentEnvironment();

        BusinessEnvironmentDictionary GetAllEnvironments();

        void CleanCache();
    }
}
