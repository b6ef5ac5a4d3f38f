/*
 * Describes one rendered control as read from a <render> element. Its render type and session guid
 * come from attributes and its value from a metaValue child. Repeated <property> and <form>
 * children are gathered into name-keyed PropertyCollections. Actions, validations and grid
 * validations are optional lists, created on the first Add call or by deserialization, while the
 * two property collections start empty instead. ContainerDefinition derives from this class, and
 * FormDefinition and SearchFormDefinition derive from that.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.Defs.Validations.Runtime;

namespace PrireNor.Defs.Metadata
{
    // xpath=./render
    [XmlRoot("render")]
    public class RenderDefinition
    {
        private string _metaValue = null;

        private string _renderType = null;
        private ControlSearchFormsDefinition _searchForms = null;
        private string _guid = null;
        private List<RuntimeAction> _actions;
        private List<RuntimeValidation> _validations;
        private List<RuntimeGridValidation> _gridValidations;

        /// <summary>
        /// Xpath: render / metaValue
        /// </summary>
        [XmlElement("metaValue")]
        public string MetaValue
        {
            get { return _metaValue; }
            set { _metaValue = value; }
        }

        /// <summary>
        /// Uses the same CDATA wrapping as ControlPropertyDefinition.MetaValueAsCData: null for
        /// empty text, otherwise the text between &lt;![CDATA[ and ]]&gt;. XmlIgnore keeps it out
        /// of the XML.
        /// </summary>
        [XmlIgnore]
        public string MetaValueAsCData
        {
            get
            {
                if (string.IsNullOrEmpty(_metaValue))
                {
                    return null;
                }

                return string.Format("<![CDATA[{0}]]>", this._metaValue);
            }
            set { _metaValue = value; }
        }

        /// <summary>
        /// Xpath: render / renderType
        /// </summary>
        [XmlAttribute("renderType")]
        public string RenderType
        {
            get { return _renderType; }
            set { _renderType = value; }
        }

        /// <summary>
        /// Xpath: render / guid - Session GUID
        /// </summary>
        [XmlAttribute("guid")]
        public string Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Xpath: render / property
        /// </summary>
        [XmlElement("property")]
        public PropertyCollection<ControlPropertyDefinition> Properties
        {
            // Items added through Add(T) are keyed by Name, so two properties with the same name
            // leave a single entry, the later one.
            get { return _properties; }
            set { _properties = value; }
        }

        /// <summary>
        /// Xpath: render / form
        /// </summary>
        [XmlElement("form")]
        public PropertyCollection<FormPropertyDefinition> FormProperties
        {
            // Form references are keyed by Name in the same way, so a later <form> with a repeated
            // name replaces the earlier one when added through Add(T).
            get { return _formProperties; }
            set { _formProperties = value; }
        }

        /// <summary>
        /// Xpath: render / searchForms
        /// </summary>
        [XmlElement("searchForms")]
        public ControlSearchFormsDefinition SearchForms
        {
            // The field starts null, so a render without a <searchForms> element has no search
            // form settings.
            get { return _searchForms; }
            set { _searchForms = value; }
        }

        /// <summary>
        /// Xpath: render / actions
        /// </summary>
        [XmlArray("actions")]
        [XmlArrayItem("item", typeof(RuntimeAction))]
        public List<RuntimeAction> Actions
        {
            get { return _actions; }
            set { _actions = value; }
        }

        /// <summary>
        /// Xpath: render / validations
        /// </summary>
        [XmlArray("validations")]
        [XmlArrayItem("item", typeof(RuntimeValidation))]
        public List<RuntimeValidation> Validations
        {
            get { return _validations; }
            set { _validations = value; }
        }

        /// <summary>
        /// Grid validations applied by the control
        /// </summary>
        public List<RuntimeGridValidation> GridValidations
        {
            // This property carries no Xml attribute, so XmlSerializer uses its default names,
            // taken from the property and item type names.
            get { return _gridValidations; }
            set { _gridValidations = value; }
        }

        /// <summary>
        /// Each Add method creates its list on first use because the fields start null. Items are
        /// appended without a duplicate check.
        /// </summary>
        public void AddAction(RuntimeAction action)
        {
            if (_actions == null)
            {
                _actions = new List<RuntimeAction>();
            }
            _actions.Add(action);
        }

        public void AddValidation(RuntimeValidation validation)
        {
            if (_validations == null)
            {
                _validations = new List<RuntimeValidation>();
            }
            _validations.Add(validation);
        }

        /// <summary>
        /// Fills the same list that GridValidations exposes; FormDefinition's ServerValidations is
        /// a different list.
        /// </summary>
        public void AddGridValidation(RuntimeGridValidation gridValidation)
        {
            if (_gridValidations == null)
            {
                _gridValidations = new List<RuntimeGridValidation>();
            }
            _gridValidations.Add(gridValidation);
        }

        // properties
        private PropertyCollection<ControlPropertyDefinition> _properties = new PropertyCollection<ControlPropertyDefinition>();

        // Forms
        private PropertyCollection<FormPropertyDefinition> _formProperties = new PropertyCollection<FormPropertyDefinition>();
    }
}
