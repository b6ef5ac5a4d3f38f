using System.Collections;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL;

namespace PrireNor.EntityManager.EntityManager.Persistence
{
    /// <summary>
    /// The default persistence manager: PersistenceManager plus lookups by class and id, and reads
    /// that include disabled instances (PersistenceManagerEM implements it, and the module binds it
    /// as its one interface).
    /// </summary>
    public interface IPersistenceManagerPrivateServices : PersistenceManager
    {
        IBaseEntity find(string className, long id);

        ArrayList getEntitiesShowDisabledInstances(int idEnt, string filterExpression);

        ArrayList getEntitiesShowDisabledInstances(string entName, string filterExpression);
    }
}
