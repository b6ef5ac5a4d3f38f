/*
 * Keeps stored query values in key order with a typed lookup that throws instead of returning
 * null.
 */
namespace PrireNor.WFES.Query
{
    using Prirenor.UtilCommon;
    using PrireNor.Defs; 
    using System.Collections;
     public class CStoredQueryValuesList : SortedList
        {
            public CStoredQueryValue this[object oKey]
            {
                get
                {
                    // An absent key and a null entry both reach the throw, since the base
                    // SortedList returns null for either.
                    if (base[oKey] != null)
                        return (CStoredQueryValue) base[oKey];
                    else
                        throw new  BaseApplicationException(BaseApplicationException.ENumberError.e803, CResources.GetResourceString("CStoredQueryValuesList_NotFound", "CStoredQueryValueList - Stored Query Value not found."));
                }
            }
        }
    }
