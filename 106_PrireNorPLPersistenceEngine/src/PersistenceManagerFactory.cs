using PrireNor.PL.PersistenceEngine.Exceptions;
using Vision.DA;

namespace PrireNor.PL.PersistenceEngine
{
    /// <summary>
    /// This class is the factory for access to persistence classes.
    /// </summary>
    public class PersistenceManagerFactory
    {
        /// <summary>
        /// Create a persistence manager using default database
        /// </summary>
        /// <returns>A Vision Persistence Manager</returns>
        public static IPersistenceManager CreatePersistenceManager()
        {
            // Each call returns a new manager. Nothing is cached or shared between calls.
            return new VisionPersistenceManager();
        }

        /// <summary>
        /// Create a persistence manager using custom database.
        /// </summary>
        /// <param name="databaseConfiguration">Database configuration.</param>
        /// <returns> A Vision Persistence Manager</returns>
        public static IPersistenceManager CreatePersistenceManager(CConfiguration databaseConfiguration)
        {
            return new VisionPersistenceManager(databaseConfiguration);
        }

        /// <summary>
        /// Create a persistence manager using the data as connection parameter.
        /// </summary>
        /// <param name="dataSource">data to know what type of connection configure</param>
        public static IPersistenceManager CreatePersistenceManager(object dataSource)
        {
            // The compiler picks this overload for any argument not typed as CConfiguration, so a
            // CConfiguration held in an object variable comes here.
            return new VisionPersistenceManager(dataSource);
        }
    }
}
