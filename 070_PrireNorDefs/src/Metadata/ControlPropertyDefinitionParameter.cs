/*
 * Holds one <param> of a control property. Name, type and default come from attributes and
 * metaValue from a child element, all kept as unparsed strings, alongside a saveState flag.
 */
using System.Xml.Serialization;

namespace PrireNor.Defs.Metadata
{
    /// <summary>
    /// Request the parameters of property or method
    /// </summary>
    [XmlRoot("param")]
    public class ControlPropertyDefinitionParameter
    {
        private string _name = null;
        private string _type = null;
        private string _default = null;
        private string _metaValue = null;
        private bool _saveState;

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

        [XmlAttribute("default")]
        public string Default
        {
            get { return _default; }
            set { _default = value; }
        }

        [XmlElement("metaValue")]
        public string MetaValue
        {
            get { return _metaValue; }
            set { _metaValue = value; }
        }

        /// <summary>
        /// Read as an XML boolean; when the attribute is absent the flag stays false.
        /// </summary>
        [XmlAttribute("saveState")]
        public bool SaveState
        {
            get { return _saveState; }
            set { _saveState = value; }
        }
    }
}
