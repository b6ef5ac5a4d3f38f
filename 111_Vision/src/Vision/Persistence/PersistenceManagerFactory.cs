using Vision.Persistence.Format;
using Vision.DA;

namespace Vision.Persistence
{
    /// <summary>
    /// Factory that creates instances of the Persistence Manager    
    /// </summary>
    public class PersistenceManagerFactory
    {
        /// <summary>
        /// Creates an instance of the Vision Persistence Manager
        /// </summary>
        /// <returns>IPersistenceManager</returns>
        public static IPersistenceManager CreatePersistenceManager()
        {
            // Each call returns a new manager; nothing is shared between them.
            return new VisionPersistenceManager();            
        }

        /// <summary>
        /// Creates an instance of the Vision Persistence Manager
        /// </summary>
        /// <returns>IPersistenceManager</returns>
        public static IPersistenceManager CreatePersistenceManager(CConfiguration databaseConfiguration)
        {
            return new VisionPersistenceManager(databaseConfiguration);          
        }
    }
}
