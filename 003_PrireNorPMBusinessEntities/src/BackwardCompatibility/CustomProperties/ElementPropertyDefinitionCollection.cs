using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.BPMN;

namespace PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties
{
    /// <summary>
    /// Represents the Collection of the CustomPropertyCollection of graphical objects.
    /// </summary>		
    [XmlRoot(ElementName="CustomPropertyDefinitions")]
    public class ElementPropertyDefinitionCollection : List<ElementPropertyDefinition>, ICloneable 		  
    {
        /// <summary>
        /// Gets the <see cref="ElementPropertyDefinition"/> related to the <see cref="ElementType"/>
        /// </summary>
        public ElementPropertyDefinition this[ElementType elementType]
        {
            get
            {
                // Returns null rather than throwing when no definition matches the element type.
                return GetItem(elementType);
            }
        }		

        /// <summary>
        /// Determines whether a element is into the collection or not.
        /// </summary>
        /// <param name="elementType">The <see cref="ElementType"/> to be evaluated.</param>
        /// <returns>
        /// 	<c>true</c> if collection contains the specified type of element; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(ElementType elementType)
        {
            // Lookup is linear, and only the first definition with a matching element type is
            // considered.
            return GetItem(elementType) != null;
        }

        /// <summary>
        /// Removes the element from the collection.
        /// </summary>
        /// <param name="elementType">The type of the element.</param>
        public void Remove(ElementType elementType)
        {
            // Only the first match is removed; any further definitions with the same element type
            // stay in the list.
            ElementPropertyDefinition elementPropertyDefinition = GetItem(elementType);
            if (elementPropertyDefinition != null)
                Remove(elementPropertyDefinition);
        }	

        /// <summary>
        /// Gets an item in the collection.
        /// </summary>
        /// <param name="elementType">The element type.</param>
        private ElementPropertyDefinition GetItem(ElementType elementType)
        {								
            // Linear scan in list order, so with duplicate element types the earliest entry wins
            // for the indexer, Contains and Remove alike.
            foreach (ElementPropertyDefinition item in this)			
                if (item.ElementType == elementType)
                    return item;						

            return null;
        }				

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // Deep copy: each definition is cloned, so edits to the copy do not reach the original
            // entries.
            ElementPropertyDefinitionCollection newCollection = new ElementPropertyDefinitionCollection();
            foreach (ElementPropertyDefinition elementPropertyDefinition in this)
                newCollection.Add((ElementPropertyDefinition) elementPropertyDefinition.Clone());
            return newCollection;
        }

        #endregion
    }
}
