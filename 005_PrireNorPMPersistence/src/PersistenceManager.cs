using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BackwardCompatibility;
using PrireNor.PM.BusinessEntities.Interfaces;


namespace PrireNor.PM.Persistence
{
    public class PersistenceManager
    {
        /// <summary>
        /// Persists the project using the current persistence type
        /// </summary>
        public void persist(Project p)
        {
            // Each call builds a fresh factory and backend, so nothing persists between save and
            // load requests here.
            PersistenceFactory factory = new PersistenceFactory();
            IPersistenceManager pm = factory.CreatePersistenceManager();
            pm.Persist(p);
        }

        /// <summary>
        /// Loads the project using the current persistence type
        /// </summary>
        public Project load(Project p)
        {
            PersistenceFactory factory = new PersistenceFactory();
            IPersistenceManager pm = factory.CreatePersistenceManager();
            // Whatever project the backend returns is passed straight back, with no checking.
            return pm.Load(p);
        }
    }

}
