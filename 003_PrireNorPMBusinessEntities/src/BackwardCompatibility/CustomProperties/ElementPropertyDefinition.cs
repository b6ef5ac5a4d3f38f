/*
 * Pairs an ElementType with a collection of custom properties and offers lookups over them by name
 * and by type. CustomProperties is created lazily on first read, so its getter never returns null.
 * The setter accepts null, and the next read then replaces it with an empty collection. Clone
 * copies the element type and, if a collection exists, puts the same items into a new collection.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.BPMN;

namespace PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties
{
    [Serializable]
    public class ElementPropertyDefinition : ICloneable
    {
        /// <summary>
        /// NonSerialized keeps it out of binary serialization; XmlSerializer reaches the data
        /// through the public property instead.
        /// </summary>
        [NonSerialized]
        private CustomPropertyCollection _customProperties;

        public ElementPropertyDefinition()
        { 
            
        }

        public ElementPropertyDefinition(ElementType elementType)
        {
            ElementType = elementType;
        }

        [XmlAttribute(AttributeName = "ElementType")]
        public ElementType ElementType { get; set; }

        [XmlArray(ElementName = "CustomProperties")]
        public CustomPropertyCollection CustomProperties
        {
            get
            {
                if (_customProperties == null)
                {
                    _customProperties = new CustomPropertyCollection();
                }
                return _customProperties;
            }
            set
            {
                _customProperties = value;
            }
        }
        
        /// <summary>
        /// Compares names with string.CompareTo, which is culture-sensitive, and returns true on
        /// the first equal name. Reading CustomProperties here creates the empty collection if none
        /// exists yet.
        /// </summary>
        public bool ExistCustomPropertyByName(CustomProperty newProperty)
        {
            foreach (CustomProperty customProperty in CustomProperties)
            {
                if (customProperty.Name.CompareTo(newProperty.Name) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true as soon as any stored property has the given type; returns false on an
        /// empty collection.
        /// </summary>
        public bool ExistCustomPropertyByType(CustomPropertyType type)
        {
            foreach (CustomProperty customProperty in CustomProperties)
            {
                if (customProperty.CustomPropertyType == type)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same name match as ExistCustomPropertyByName and returns the first match's Id,
        /// or Guid.Empty when nothing matches.
        /// </summary>
        public Guid GetIdCustomProperty(CustomProperty newProperty)
        {
            foreach (CustomProperty customProperty in CustomProperties)
            {
                if (customProperty.Name.CompareTo(newProperty.Name) == 0)
                {
                    return customProperty.Id;
                }
            }
            return Guid.Empty;
        }
       
        #region ICloneable Members

        public object Clone()
        {
            ElementPropertyDefinition clon = new ElementPropertyDefinition();
            clon.ElementType = ElementType;
            // Reads the field, not the property, so cloning a definition whose collection was
            // never created leaves the clone's collection uncreated too, instead of forcing one
            // into existence.
            if (_customProperties != null) 
            {
                clon._customProperties = new CustomPropertyCollection();
                clon._customProperties.AddRange(_customProperties);
            }
            return clon;
        }

        #endregion
    }
}
