/*
 * Defines typed reads of an entity instance, found by class Guid or class name plus id, or of one
 * XPath value within it.
 */
using System;

namespace PrireNor.EntityManager.DataQuery
{
    public interface IXpathEvaluator
    {
        T GetBaseEntity<T>(Guid guidClazz, long idEnt);
        T GetBaseEntity<T>(string EntityClazz, long idEnt);
        T GetXpathValue<T>(string clazz, long idEnt, string xpath);
    }
}
