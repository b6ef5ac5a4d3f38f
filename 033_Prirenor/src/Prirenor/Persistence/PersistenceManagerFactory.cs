/*
 * Builds persistence managers through static calls, each returning a VisionPersistenceManager; the
 * parameterless overload passes null where the configuration overload passes its argument.
 */
using Prirenor.DA;

namespace Prirenor.Persistence
{
    public class PersistenceManagerFactory
    {
        public static IPersistenceManager CreatePersistenceManager()
        {
            return new VisionPersistenceManager(null, null);
        }

        public static IPersistenceManager CreatePersistenceManager(CConfiguration databaseConfiguration)
        {
            return new VisionPersistenceManager(databaseConfiguration, null);
        }
    }
}
