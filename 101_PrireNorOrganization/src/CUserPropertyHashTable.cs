using System;
using System.Collections;
using Prirenor.UtilCommon;

namespace PrireNor.Organization
{
    /// <summary>
    /// Wrapper para la tabla de hash, para retornar tipos fuertemente tipado y para controlar con excepciones el set
    /// </summary>
    public class CUserPropertyHashTable : Hashtable
    {
        /// <summary>
        ///  The key to retrieve - indexed property using its parameter (the key).
        /// </summary>
        public new CUserProperty this[object oKey]
        {
            get
            {
                if (base[oKey] != null)
                {
                    return (CUserProperty) base[oKey];
                }
                throw new ApplicationException(CResources.GetResourceString("CUserPropertyMgr_NotFound",
                    "CUserPropertyHashTable - UserProperty not found: ") + (oKey).ToString() + ".");
            }
        }

        /// <summary>
        /// Internal add, used because the public Add always throws. Adding a key that is already
        /// present throws, as with Hashtable.Add.
        /// </summary>
        internal void InternalAdd(Object oKey, Object oValue)
        {
            // Add a key and value to a Hashtable.
            base.Add(oKey, oValue);
        }

        /// <summary>
        /// Replaces the value, or adds it when the key is not present yet.
        /// </summary>
        internal void InternalUpdate(Object oKey, Object oValue)
        {
            base[oKey] = oValue;
        }

        /// <summary>
        /// Blocks outside code from adding; only the internal methods change the contents.
        /// </summary>
        public override void Add(object oKey, object oValue)
        {
            throw new
                ApplicationException(CResources.GetResourceString("CUserPropertyMgr_AddDirectForbidden",
                    "CUserPropertyHashTable - Adding directly to the entity UserProperties collection is forbidden."));
        }

        internal void InternalRemove(Object oKey)
        {
            base.Remove(oKey);
        }

        /// <summary>
        /// Blocks outside code from removing; use InternalRemove.
        /// </summary>
        public override void Remove(object oKey)
        {
            throw new
                ApplicationException(CResources.GetResourceString("CUserPropertyMgr_DelDirectForbidden",
                    "CUserPropertyHashTable - Deleting directly in the entity UserProperties collection is forbidden."));
        }
    }
}
