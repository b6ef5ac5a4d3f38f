/*
 * A SortedList of CEntityMD objects whose typed indexer throws instead of returning null.
 */
using System.Collections;
using PrireNor.Defs;

namespace PrireNor.EntityManager
{
    public class CEntitiesMDList : SortedList
    {
        public CEntityMD this[object oKey]
        {
            get
            {
                // A missing key and a key stored with a null value both lead to the exception
                // below.
                if (base[oKey] != null)
                    return (CEntityMD)base[oKey];
                else
                {
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.ListEntityNotSet, 
                        Prirenor.UtilCommon.CResources.GetResourceString("CEntitiesMDList_NotFound", "CEntitiesMDList - Entity not found."));
                }
            }
        }
    }
}
