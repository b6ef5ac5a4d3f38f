/*
 * Defines the two persistence calls the version 1 deserializers make: backing up raw bytes, then
 * saving the rebuilt scope.
 */
using PrireNor.PAL;

namespace PrireNor.EntityManager.ContextManager.Deserializer.Version1
{
    public interface IUtilScopeVersion1
    {
        void SaveBackup(long idScope,sbyte[] data);
        void PersistUpdateScope(long idScope,IScopeable obj);
    }
}
