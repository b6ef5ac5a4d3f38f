/*
 * Keeps a list of attribute items, each tied to an element type value, and gives keyed access
 * either by that type or by a custom artifact type Guid. Every lookup is a linear scan that
 * returns the first match or null. GetOrCreateItem appends a new item only when the lookup finds
 * none, which keeps at most one item per key as long as items are added that way. Contains and
 * Remove reuse the same lookups, so they follow the same matching rules.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.Documentation {
    public class AttributeElementCollection<TElementType> : List<AttributeElementTypeItem<TElementType>>
        where TElementType : IComparable {
        public AttributeElementCollection() {
        }

        /// <summary>
        /// The List copy constructor copies the item references, so both collections share the same
        /// item objects; a null prototype throws ArgumentNullException.
        /// </summary>
        public AttributeElementCollection(AttributeElementCollection<TElementType> prototype)
            : base(prototype) {
        }

        public AttributeElementTypeItem<TElementType> this[TElementType elementType] {
            get { return GetItem(elementType); }
        }

        public AttributeElementTypeItem<TElementType> this[Guid customArtifactTypeId] {
            get { return GetItem(customArtifactTypeId); }
        }

        /// <summary>
        /// Equality here means CompareTo returns 0, not Equals.
        /// </summary>
        public AttributeElementTypeItem<TElementType> GetItem(TElementType elementType) {
            foreach (AttributeElementTypeItem<TElementType> attributeElement in this) {
                if (attributeElement.ElementType.CompareTo(elementType) == 0) {
                    return attributeElement;
                }
            }
            return null;
        }

        /// <summary>
        /// An item matches only if its ElementType's ToString equals
        /// CustomArtifactType.ElementTypeName (case-sensitive, culture-aware compare) and its
        /// CustomArtifactTypeId has a value equal to the argument; for example, an item of that
        /// type with no id set is skipped.
        /// </summary>
        public AttributeElementTypeItem<TElementType> GetItem(Guid customArtifactTypeId) {
            foreach (AttributeElementTypeItem<TElementType> attributeElement in this) {
                if (
                    (string.Compare(attributeElement.ElementType.ToString(),
                        CustomArtifactType.ElementTypeName) == 0) &&
                    attributeElement.CustomArtifactTypeId.HasValue && (attributeElement.CustomArtifactTypeId.Value == customArtifactTypeId)) {
                    return attributeElement;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the existing item when present; otherwise builds one from elementType, appends
        /// it and returns it, so a second call with the same key gets that same object back.
        /// </summary>
        public AttributeElementTypeItem<TElementType> GetOrCreateItem(TElementType elementType) {
            AttributeElementTypeItem<TElementType> existingItem = GetItem(elementType);
            if (existingItem == null) {
                existingItem = new AttributeElementTypeItem<TElementType>(elementType);
                Add(existingItem);
            }
            return existingItem;
        }

        /// <summary>
        /// Same get-or-add pattern, keyed by custom artifact type id.
        /// </summary>
        public AttributeElementTypeItem<TElementType> GetOrCreateItem(Guid customArtifactId) {
            AttributeElementTypeItem<TElementType> existingItem = GetItem(customArtifactId);
            if (existingItem == null) {
                existingItem = new AttributeElementTypeItem<TElementType>(customArtifactId);
                Add(existingItem);
            }
            return existingItem;
        }

        public bool Contains(TElementType elementType) {
            return GetItem(elementType) != null;
        }

        public bool Contains(Guid customArtifactTypeId) {
            return GetItem(customArtifactTypeId) != null;
        }

        /// <summary>
        /// Removes only the first matching item through the inherited List.Remove(item) overload
        /// and does nothing when no item matches.
        /// </summary>
        public void Remove(TElementType elementType) {
            AttributeElementTypeItem<TElementType> existingItem = GetItem(elementType);
            if (existingItem != null) {
                Remove(existingItem);
            }
        }

        public void Remove(Guid customArtifactTypeId) {
            AttributeElementTypeItem<TElementType> existingItem = GetItem(customArtifactTypeId);
            if (existingItem != null) {
                Remove(existingItem);
            }
        }
    }
}
