using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.Documentation
{
    /// <summary>
    /// Holds the extended attribute definitions for a diagram
    /// </summary>
    public class ExtendedAttributesHolder<TElementType> where TElementType : IComparable
    {
        /// <summary>
        /// Holds the extended attribute definitions for a diagram
        /// </summary>
        public ExtendedAttributesHolder()
        {
            // Values is keyed by the container diagram id, and each entry holds the values for the
            // elements of that diagram.
            Definitions = new ExtendedAttributeCollection<TElementType>();
            Values = new Dictionary<Guid, DiagramAttributeValues>();
        }

        /// <summary>
        /// Extended attribute definitions
        /// </summary>
        public ExtendedAttributeCollection<TElementType> Definitions
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets/sets the definition values collection
        /// </summary>
        public Dictionary<Guid, DiagramAttributeValues> Values
        {
            get;
            private set;
        }

        #region Element Types

        AttributeElementCollection<TElementType> _elementTypes;

        /// <summary>
        /// Gets the available element types for attributes
        /// </summary>
        public AttributeElementCollection<TElementType> ElementTypes
        {
            get
            {
                // Built once from the enum values of TElementType; this assumes TElementType is an
                // enum, otherwise Enum.GetValues throws.
                if(_elementTypes ==null)
                {
                    _elementTypes = new AttributeElementCollection<TElementType>();
                    foreach(TElementType elementType in Enum.GetValues(typeof(TElementType)))
                    {
                        //We don't support non-predefined elements
                        if(string.Compare(elementType.ToString(),CustomArtifactType.ElementTypeName)!=0)
                        {
                            _elementTypes.Add(new AttributeElementTypeItem<TElementType>(elementType));
                        }
                    }
                }
                return _elementTypes;
            }
        }

        #endregion

        /// <summary>
        /// Determines if a given element Id have values configured
        /// </summary>
        public bool ContainsElementValues(Guid elementId)
        {
            // Scans every diagram's values, so the cost grows with the number of diagrams.
            foreach (KeyValuePair<Guid, DiagramAttributeValues> item in this.Values)
            {
                DiagramAttributeValues elementAttributeValues = item.Value;
                if (elementAttributeValues.Contains(elementId))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Obtains the attribute values for the element with the given Id. It looks for it into all diagram definitions
        /// (first found is returned)
        /// </summary>
        public ElementAttributeValues GetElementValues(Guid elementId)
        {
            // When an element id appears under several diagrams, the result depends on dictionary
            // enumeration order, so pass the container diagram id when it is known.
            foreach(KeyValuePair<Guid,DiagramAttributeValues> item in this.Values)
            {
                DiagramAttributeValues elementAttributeValues = item.Value;
                if (elementAttributeValues.Contains(elementId))
                    return elementAttributeValues[elementId];
            }
            return null;
        }

        /// <summary>
        /// Obtains the attribute values for the element with the given Id within the values of the given container diagram
        /// </summary>
        public ElementAttributeValues GetElementValues(Guid elementId, Guid containerDiagramId)
        {
            // Only a missing diagram returns null here; a missing element within a known diagram
            // is left to the DiagramAttributeValues indexer.
            if (this.Values.ContainsKey(containerDiagramId))
            {
                DiagramAttributeValues diagramAttributeValues = this.Values[containerDiagramId];
                return diagramAttributeValues[elementId];
            }
            return null;
        }
        
    }
}
