using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrireNor.Render.JQuery.Metadata
{
    /// <summary>
    /// Root XML mapping of a control definition: properties, form aliases, search forms, i18n and
    /// the entity xpath.
    /// </summary>
    [Serializable]
    [XmlRoot("definition")]
    public class ControlDefinition
    {
        /// <summary>
        /// Properties and Forms start empty, so missing elements give empty lists. SearchForms and
        /// I18n stay null when absent.
        /// </summary>
        private List<ControlPropertyDefinition> _properties = new List<ControlPropertyDefinition>();
        /// <summary>
        /// Gets or sets the list of properties of the control
        /// </summary>
        [XmlElement("property")]
        public List<ControlPropertyDefinition> Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }

        private List<ControlFormDefinition> _forms = new List<ControlFormDefinition>();
        /// <summary>
        /// Gets or sets the list of forms of the control
        /// </summary>
        [XmlElement("form")]
        public List<ControlFormDefinition> Forms
        {
            get { return _forms; }
            set { _forms = value; }
        }

        private SearchFormsDefinition _searchForms;
        /// <summary>
        /// Gets or sets the list of the search forms of the control.
        /// </summary>
        [XmlElement("searchForms")]
        public SearchFormsDefinition SearchForms
        {
            get { return _searchForms; }
            set { _searchForms = value; }
        }

        private string _metaValue;
        /// <summary>
        /// Gets or sets the metavalue of the control.
        /// </summary>
        [XmlAttribute("metaValue")]
        public string MetaValue
        {
            get { return _metaValue; }
            set { _metaValue = value; }
        }
    
        private PrireNor.Defs.Metadata.I18n _i18n;
        /// <summary>
        /// Gets or sets the list of i18n properties of the
        /// control.
        /// </summary>
        [XmlElement("i18n")]
        public PrireNor.Defs.Metadata.I18n I18n
        {
            get { return _i18n; }
            set { _i18n = value; }
        }

        /// <summary>
        /// Mapped as a child element, not an attribute, unlike MetaValue.
        /// </summary>
        private string _entity;
        /// <summary>
        /// Gets or sets the entity xpath of the control.
        /// </summary>
        [XmlElement("entity")]
        public string Entity
        {
            get { return _entity; }
            set { _entity = value; }
        }


    }

}
