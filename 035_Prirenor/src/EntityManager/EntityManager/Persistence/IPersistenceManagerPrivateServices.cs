using System.Collections;
using PrireNor.PAL;

namespace PrireNor.EntityManager.EntityManager.Persistence
{
    /// <summary>
    /// What the default persistence manager offers besides PersistenceManager (callers cast to
    /// PersistenceManager for the rest): lookups by class and id, and reads that include disabled
    /// instances (PersistenceManagerEM implements it). Written from its callers: the type was not
    /// in the tree.
    /// </summary>
    public interface IPersistenceManagerPrivateServices
    {
        IBaseEntity find(string className, long id);

        ArrayList getEntitiesShowDisabledInstances(int idEnt, string filterExpression);

        ArrayList getEntitiesShowDisabledInstances(string entName, string filterExpression);
    }
}
