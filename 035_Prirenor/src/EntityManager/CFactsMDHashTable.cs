using System.Collections;
using PrireNor.Defs;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// HashTable that contains a collection of facts
    /// </summary>
    /// <remarks>
    /// Objetivo:
    /// 	Es una colección que a diferencia de las colecciones en general, tiene la
    /// capacidad de almacenar hechos los cuales usan el id como llave y el objeto
    /// CFact como item. El HashTable no permite adicionar o borrar elementos debido
    /// a que los hechos que ella contiene están ligados con la entidad a la que
    /// pertenecen y estos hechos son adicionados desde la metadata hecho a hecho.
    /// </remarks>
    public class CFactsMDHashTable : Hashtable
    {
        /// <summary>
        /// SortedList indexer
        /// </summary>
        public CFactMD this[object oKey]
        {
            get
            {
                if (base[oKey] != null)
                    return (CFactMD)base[oKey];
                else
                {
                    // Throw exception, FactMD not found
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.HashFactNotFound, 
                        Prirenor.UtilCommon.CResources.GetResourceString("CFactsMDHashTable_NotFound", "CFactsMDHashTable - Fact not found."));
                }
            }
        }

        /// <summary>
        /// Adding of FactMDs from inside the CEntity, disabled from user code
        /// </summary>
        internal void InternalAdd(object oKey, object oValue)
        {
            // Calls the base Add directly, skipping the override that throws.
            base.Add(oKey, oValue);
        }

        /// <summary>
        /// Removing of FactMDs from inside the CEntity, disabled from user code
        /// </summary>
        internal void InternalRemove(object oKey)
        {
            base.Remove(oKey);
        }

        /// <summary>
        /// Override of add method for public use, disabled by default
        /// </summary>
        public override void Add(object oKey, object oValue)
        {
            // Throw exception, Add not allowed from user-code to facts collection of EntityMD
            throw new CEntityManagerException(BaseApplicationException.ENumberError.HashMDAdd, 
                Prirenor.UtilCommon.CResources.GetResourceString("CFactsMDHashTable_AddForbidden", "CFactsMDHashTable - Adding directly to the entity FactMDs collection is forbidden."));
        }

        /// <summary>
        /// Override of remove method for public use, disabled by default
        /// </summary>
        public override void Remove(object oKey)
        {
            // Throw exception, Delete not allowed from user-code to facts collection of EntityMD
            throw new CEntityManagerException(BaseApplicationException.ENumberError.HashMDRemove, 
                Prirenor.UtilCommon.CResources.GetResourceString("CFactsMDHashTable_DelForbidden", "CFactsMDHashTable - Deleting directly in the entity FactMDs collection is forbidden."));
        }
    }
}
