/*
 * A list of PresentationAction items, serialized under the XML root DiagramActions, that adds
 * lookup, test and removal by element Guid. Every Guid-based member goes through GetItem, a linear
 * scan that returns the first action whose ElementId matches, or null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
namespace PrireNor.PM.BusinessEntities.Actions
{
    [XmlRoot(ElementName = "DiagramActions")]
    public class DiagramActions : List<PresentationAction>
    {
        public DiagramActions() { }
        [XmlIgnore]
        public PresentationAction this[System.Guid elementId]
        {
            get
            {
                return GetItem(elementId);
            }
        }
        public bool Contains(System.Guid elementId)
        {
            return GetItem(elementId) != null;
        }
        /// <summary>
        /// Removes only the first match, so if two actions share an ElementId the later one stays;
        /// does nothing when none matches.
        /// </summary>
        public void Remove(System.Guid elementId)
        {
            PresentationAction item = GetItem(elementId);
            if (item != null)
            {
                Remove(item);
            }
        }
        private PresentationAction GetItem(System.Guid elementId)
        {
            foreach (PresentationAction item in this)
            {
                if (item.ElementId == elementId)
                    return item;
            }
            return null;
        }
    }
}
