using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Diagnostics;

namespace PrireNor.PM.BusinessEntities.Documentation
{
    /// <summary>
    /// Class to encapsulate a collection of element attribute values
    /// indexed by element id.
    /// </summary>
    [XmlRoot(ElementName = "DiagramAttributeValues")]
    [DebuggerDisplay("DiagramAttributeValues, Count = {Count}")]
    public class DiagramAttributeValues: List<ElementAttributeValues>
    {
        #region Indexers

        /// <summary>
        /// Gets an element attribute values object by an element id.
        /// </summary>
        /// <param name="elementId">Element identifier</param>
        /// <returns>The element attribute values object.</returns>
        public ElementAttributeValues this[Guid elementId]
        {
            // A Guid index lookup scans the list and returns null when nothing matches; it does
            // not throw like the int indexer.
            get
            {
                return this.GetItem(elementId);
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Gets whether the attribute values list contains an attribute for the
        /// specifed element id.
        /// </summary>
        /// <param name="elementId">Element identifier</param>
        /// <returns>
        /// Whether the collection contains the element id.
        /// </returns>
        public Boolean Contains(Guid elementId)
        {
            // This hides the inherited Contains for a Guid argument and compares only ElementId.
            var elementAttributeValues = this.GetItem(elementId);
                        
            return elementAttributeValues != null;
        }

        /// <summary>
        /// Gets an ElementAttributeValues object by element id.
        /// </summary>
        /// <param name="elementId">Element identifier</param>
        /// <returns>
        /// The element attribute values object.
        /// </returns>
        private ElementAttributeValues GetItem(Guid elementId)
        {
            // The scan is linear, so each lookup takes time proportional to the list length.
            ElementAttributeValues resultItem = null;

            foreach (var item in this)
            {
                // The first match wins; any later entries with the same id are never returned.
                if (item.ElementId.CompareTo(elementId) == 0)
                {
                    resultItem = item;
                    break;
                }
            }

            return resultItem;
        }

        #endregion
    }
}
