using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.User;

namespace PrireNor.PM.BusinessEntities.Documentation
{
    /// <summary>
    /// Holds the documentation settings for a diagram
    /// </summary>
    [Serializable]
    public class DiagramDocumentationSettings : ICopiable
    {
        private IElement _element;
        private string _elementId;
        private List<ProcessDocSettings> _settings;
        /// <summary>
        /// Documentation settings collection
        /// </summary>
        public DiagramDocumentationSettings()
            : base()
        {            
            _settings = new List<ProcessDocSettings>();
        }

        /// <summary>
        /// Element
        /// </summary>
        [XmlAttribute(AttributeName = "ElementId")]
        public string ElementId
        {
            get
            {
                // A linked element takes priority: its Id is serialized, and any id read from XML
                // is ignored while an element is set.
                if (_element != null)
                {
                    return _element.Id.ToString();
                }
                return _elementId;
            }
            set
            {
                _elementId = value;
            }
        }

        /// <summary>
        /// Element
        /// </summary>
        [XmlIgnore]
        public IElement Element
        {
            // Not serialized; after deserialization only ElementId is filled, and the element must
            // be linked again by the caller.
            get
            {
                return _element;
            }
            set
            {
                _element = value;
            }
        }

        /// <summary>
        /// Settings
        /// </summary>
        [XmlArray(ElementName = "ProcessSettings", IsNullable = true)]
        [XmlArrayItem(ElementName = "ProcessDocSettings")]
        public List<ProcessDocSettings> Settings
        {
            get
            {
                // Lazily recreated, because XML deserialization with IsNullable can assign null to
                // this list.
                if (_settings == null)
                {
                    _settings = new List<ProcessDocSettings>();
                }
                return _settings;
            }
            set
            {
                _settings = value;
            }
        }

        #region ICopiable Members

        /// <summary>
        /// Copies another DocSettings into this settings
        /// </summary>
        public void CopyFrom(object obj)
        {
            DiagramDocumentationSettings prototype = obj as DiagramDocumentationSettings;
            // Input of any other type, or null, leaves this object unchanged.
            if (prototype != null)
            {
                // The element is shared by reference, while each process setting is cloned so the
                // two objects never share setting instances.
                this._element = prototype._element;
                this._elementId = prototype._elementId;
                // Cleared first, so copying replaces this object's settings rather than appending
                // to them.
                this.Settings.Clear();
                foreach (ProcessDocSettings settings in prototype.Settings)
                {
                    this.Settings.Add((ProcessDocSettings)settings.Clone());
                }
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Clones the settings
        /// </summary>
        public object Clone()
        {
            // Cloning goes through CopyFrom, so the clone stores both the element and the bare
            // _elementId; when no element is linked, ElementId reads the copied id on the clone.
            DiagramDocumentationSettings cloned = new DiagramDocumentationSettings();
            cloned.CopyFrom(this);
            return cloned;
        }

        #endregion
    }
}
