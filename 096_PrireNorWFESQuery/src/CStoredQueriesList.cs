/*
 * Keeps stored queries in key order with a typed lookup that throws on a miss.
 */
namespace PrireNor.WFES.Query
{
    using Prirenor.UtilCommon;
    using PrireNor.Defs;
    using System.Collections;
    
     public class CStoredQueriesList : SortedList
        {
            public CStoredQuery this[object oKey]
            {
                get
                {
                    // The base lookup yields null for an absent key, so absence and a stored null
                    // both raise not-found.
                    if (base[oKey]!= null)
                        return (CStoredQuery) base[oKey];
                    else
                        throw new  BaseApplicationException(BaseApplicationException.ENumberError.e803, CResources.GetResourceString("CStoredQueryList_NotFound", "CStoredQueryList - Stored Query not found."));
                }
            }
        }
    }
