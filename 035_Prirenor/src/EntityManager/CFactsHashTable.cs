using System;
using System.Collections;
using Prirenor.UtilCommon;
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
    public class CFactsHashTable : Hashtable
    {
        /// <summary>
        /// Basic constructor
        /// </summary>
        public CFactsHashTable()
            : base(StringComparer.InvariantCultureIgnoreCase)
        { }

        /// <summary>
        /// Constructor with capacity
        /// </summary>
        /// <param name="capacity">Capacity of the collection</param>
        public CFactsHashTable(int capacity)
            : base(capacity, StringComparer.InvariantCultureIgnoreCase)
        { }

        /// <summary>
        /// SortedList indexer
        /// </summary>
        public CFact this[object oKey]
        {
            get
            {
                // A key that is missing and a key stored with a null value both throw the same
                // not-found error.
                if (base[oKey] != null)
                    return (CFact)base[oKey];
                else
                {
                    // Throw exception, Fact not found
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.HashFactNotFound, 
                        Prirenor.UtilCommon.CResources.GetResourceString("CFactsHashTable_NotFound", "CFactsHashTable - Fact not found."));
                }
            }
        }

        /// <summary>
        /// Adding of Facts from inside the CEntity, disabled from user code
        /// </summary>
        internal void InternalAdd(object oKey, object oValue)
        {
            // Calls the base Add directly, skipping the override below that throws.
            base.Add(oKey, oValue);
        }

        /// <summary>
        /// Removing of Facts from inside the CEntity, disabled from user code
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
            // Throw exception, Add not allowed from user-code to facts collection of CEntity
            throw new CEntityManagerException(BaseApplicationException.ENumberError.HashAdd, 
                Prirenor.UtilCommon.CResources.GetResourceString("CFactsHashTable_AddForbidden", "CFactsHashTable - Adding directly to the entity facts collection is forbidden."));
        }

        /// <summary>
        /// Override of remove method for public use, disabled by default
        /// </summary>
        public override void Remove(object oKey)
        {
            // Throw exception, Delete not allowed from user-code to facts collection of CEntity
            throw new CEntityManagerException(BaseApplicationException.ENumberError.HashRemove, 
                Prirenor.UtilCommon.CResources.GetResourceString("CFactsHashTable_DelForbidden", "CFactsHashTable - Deleting directly in the entity facts collection is forbidden."));
        }

        /// <summary>
        /// Unlike the indexer, this returns null when the fact is missing.
        /// </summary>
        internal CFact GetFact(string sFactName)
        {
            return base[sFactName] as CFact;
        }
    }
}
