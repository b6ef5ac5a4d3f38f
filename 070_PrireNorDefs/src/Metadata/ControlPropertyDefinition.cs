/*
 * Describes one named, typed property of a control as read from a <property> element. Name, type,
 * async and overrideContext come from attributes and the value from a metaValue child, while any
 * number of <param> children fill Parameters. RenderDefinition stores these in a
 * PropertyCollection, which looks them up by Name.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.Defs.Metadata
{
    [XmlRoot("property")]
    public class ControlPropertyDefinition : IPropertyDefinition
    {
        private string _name = null;
        private string _type = null;
        private string _metaValue = null;
        private XmlCDataSection _metaValueCData = null;
        private string _async;
        private string _overrideContext;


        #region Properties

        [XmlAttribute("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlAttribute("type")]
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Shares its field with MetaValue. The getter wraps the text in CDATA markers (for
        /// example, a&lt;b gives &lt;![CDATA[a&lt;b]]&gt;) and returns null for null or empty text.
        /// The setter stores what it is given unchanged, so assigning a wrapped value keeps the
        /// markers. XmlIgnore keeps this property out of the XML, so the value is written only
        /// once.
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

        [XmlElement("metaValue")]
        public string MetaValue
        {
            get { return _metaValue; }
            set { _metaValue = value; }
        }

        /// <summary>
        /// Async and OverrideContext are kept as the raw attribute strings; nothing here parses
        /// them.
        /// </summary>
        [XmlAttribute("async")]
        public string Async
        {
            get { return _async; }
            set { _async = value; }
        }

        [XmlAttribute("overrideContext")]
        public string OverrideContext
        {
            get { return _overrideContext; }
            set { _overrideContext = value; }
        }

        /// <summary>
        /// XmlElement is used without a wrapper, so each &lt;param&gt; child sits directly under
        /// &lt;property&gt;. The list starts empty rather than null.
        /// </summary>
        [XmlElement("param")]
        public List<ControlPropertyDefinitionParameter> Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }
        private List<ControlPropertyDefinitionParameter> _parameters = new List<ControlPropertyDefinitionParameter>();

        #endregion Properties
    }
}
