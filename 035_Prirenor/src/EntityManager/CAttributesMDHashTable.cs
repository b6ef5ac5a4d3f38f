using System;

using Prirenor.UtilCommon;

using PrireNor.Defs;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Represents a collection of hash table entries.
    /// </summary>
    public class CAttributesMDHashTable:System.Collections.Hashtable
    {
        #region Public methods
        /// <summary>
        /// Indexer property for the CAttributeMDHashTable class. This property provides read access to object attributmes MD by key.
        /// </summary>
        public CAttributeMD this[Object oKey]
        {
            get
            {
                // Uses ContainsKey, so a key stored with a null value is returned as null rather
                // than throwing.
                if (!this.ContainsKey(oKey))
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.eInvalidAttributeAccess,
                        String.Format(
                        CResources.GetResourceString(
                        "CAttributesMDHashTable_NotFound",
                        "CAttributesMDHashtable - Attribute {0} not found."
                    ),
                        oKey
                    ));

                return ((CAttributeMD)base[oKey]);
            }
        }

        /// <summary>
        /// Adds a new Object to the Hashtable with the right key
        /// </summary>
        /// <param name="oKey">Objec Key</param>
        /// <param name="oValue">Attribute as parameter</param>
        internal void InternalAdd(Object oKey, Object oValue)
        {
            // This is the only way to add entries, since the public Add override always throws.
            base.Add(oKey, oValue);
        }

        /// <summary>
        /// Hides the parent ones to signal that directly adding values to an entity's attribute hashtable
        /// is not welcome. This whole trick could be useless if the protected Insert were visible instead.
        /// </summary>
        public override void Add(Object oKey, Object oValue)
        {
            throw new CEntityManagerException(BaseApplicationException.ENumberError.eCannotAddAttrib,
                CResources.GetResourceString(
                "CAttributesMDHashTable_NoAdd",
                "CAttributesMDHashTable - Adding directly to the entity attributes collection is forbidden."
                )
            );
        }

        internal void InternalRemove(Object oKey)
        {
            base.Remove(oKey);
        }

        /// <summary>
        /// Method to remove some element from the Hashtable
        /// </summary>
        /// <param name="oKey">Key to identify the object</param>
        public override void Remove(Object oKey)
        {
            throw new CEntityManagerException(BaseApplicationException.ENumberError.eCannotDelAttrib,
                CResources.GetResourceString(
                "CAttributesMDHashTable_NoDel",
                "CAttributesMDHashTable - Deleting directly in the entity attributes collection is forbidden."
                )
            );
        }
        #endregion
    }
}
