using System;
using System.Collections;

using PrireNor.Defs;

using Prirenor.UtilCommon;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Represents a collection of hash table entries.
    /// </summary>
    public class CAttributesHashTable :Hashtable
    {
        /// <summary>
        /// Source for a lazy clone. The copy is made only on first access through the indexer or
        /// AssureAreLoaded.
        /// </summary>
        private CAttributesHashTable originalAttributes;
        private CEntity clonedEntity;
        private bool mustClone;
        private bool cloned;
        private CAttributeHashTableCloneMode cloneMode;

        /// <summary>
        /// Default constructor for the CAttribute hash table class.
        /// </summary>
        public CAttributesHashTable()
            : base(StringComparer.InvariantCultureIgnoreCase)
        { }

        /// <summary>
        /// Overloaded constructor for the CAttributesHashTable class.
        /// </summary>
        /// <param name="capacity">(Int32) Initial capacity for the hash table.</param>
        public CAttributesHashTable(Int32 capacity)
            : base(capacity, StringComparer.InvariantCultureIgnoreCase)
        { }

        /// <summary>
        /// Constructs a new CAttributesHashTable instance that will be created as a clone of a given attributes hashtable.
        /// </summary>
        /// <param name="original">(CAttributesHashtable) an attributes hastable to be cloned.</param>
        /// <param name="containingEntity">(CEntity) The entity that contains this attributesHashTable</param>
        public CAttributesHashTable(CAttributesHashTable original, CEntity containingEntity, CAttributeHashTableCloneMode cloneMode = CAttributeHashTableCloneMode.Name)
            : base(original.Count, StringComparer.InvariantCultureIgnoreCase)
        {
            originalAttributes = original;
            clonedEntity = containingEntity;
            mustClone = true;
            this.cloneMode = cloneMode;
        }
 
        /// <summary>
        /// Indexer property for the CAttributeHashTable class. This property provides read access to object attributes by key.
        /// </summary>
        public CAttribute this[Object oKey]
        {
            get
            {
                // The clone must happen before the lookup, otherwise a cloned table looks empty.
                AssureAreLoaded();

                if (base[oKey] != null)
                {
                    return ((CAttribute)base[oKey]);
                }
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eInvalidAttributeAccess,
                    String.Format(
                        CResources.GetResourceString(
                        "CAttributesHashTable_AttribNotFound",
                        "CAttributesHashtable - Attribute not found: {0}."
                    ),
                    oKey.ToString())
                );
            }
        }

        internal void AssureAreLoaded()
        {
            // Cloning runs at most once; tables built without an original never clone.
            if (mustClone && !cloned) { CloneAttributes(); }
        }

        /// <summary>
        /// Each original attribute is disposed after it is copied, so the original table's values
        /// must not be used after cloning. Duplicate names or ids make InternalAdd throw part way
        /// through, leaving cloned false.
        /// </summary>
        private void CloneAttributes()
        {
            foreach (CAttribute originalAttribute in originalAttributes.Values)
            {
                CAttribute clonedAttribute = (CAttribute)originalAttribute.Clone();
                // Copies point to the new owning entity, not the original one.
                clonedAttribute.ContainingEntity = clonedEntity;

                if(cloneMode == CAttributeHashTableCloneMode.Name)
                {
                    InternalAdd(originalAttribute.Name, clonedAttribute);
                }
                else
                {
                    InternalAdd(originalAttribute.Id, clonedAttribute);
                }

                // Release original attribute
                originalAttribute.Dispose();
            }

            cloned = true;
        }

        internal void InternalAdd(Object oKey, CAttribute oValue)
        {
            base.Add(oKey, oValue);
        }

        /// <summary>
        /// Hides the parent ones to signal that directly adding values to an entity's attribute hashtable
        /// is not welcome. This whole trick could be useless if the protected Insert were visible instead.
        /// </summary>
        public void Add(Object oKey, CAttribute oValue)
        {
            throw new CEntityManagerException(BaseApplicationException.ENumberError.eCannotAddAttrib,
                CResources.GetResourceString(
                "CAttributesHashTable_NoAdd",
                "CAttributesHashTable - Adding directly to the entity attributes collection is forbidden."
                )
            );
        }

        /// <summary>
        /// Gets the attribute with the specified key.
        /// </summary>
        /// <param name="oKey"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool TryGetValue(Object oKey, out CAttribute result)
        {
            // The clone must happen before the lookup, otherwise a cloned table
            // reports missing entries.
            AssureAreLoaded();
            var attribute = ((CAttribute)base[oKey]);
            bool exists = (attribute != null);
            result = exists ? attribute : null;
            return exists;
        }

        internal void InternalRemove(Object oKey)
        {
            base.Remove(oKey);
        }

        /// <summary>
        /// Also hides instead of overriding; callers inside this library use InternalRemove.
        /// </summary>
        public void Remove(Object oKey)
        {
            throw new CEntityManagerException(BaseApplicationException.ENumberError.eCannotDelAttrib,
                CResources.GetResourceString(
                "CAttributesHashTable_NoDel",
                "CAttributesHashTable - Deleting directly in the entity attributes collection is forbidden."
                )
            );
        }

    }
}
