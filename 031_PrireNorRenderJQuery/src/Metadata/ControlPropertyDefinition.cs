using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PrireNor.Defs.Validations;

namespace PrireNor.Render.JQuery.Metadata
{
    /// <summary>
    /// XML mapping of one property of a control definition. All attributes stay null when absent
    /// from the XML.
    /// </summary>
    [Serializable]
    [XmlRoot("property")]
    public class ControlPropertyDefinition
    {       
        private string _name;
        private string _type;
        private string _metaValue;
        private string _async;
        private string _overrideContext;

        /// <summary>
        /// Gets or sets the name of the control property.
        /// </summary>
        [XmlAttribute("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets the type of the control property.
        /// </summary>
        [XmlAttribute("type")]
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Gets or sets the meta-value of the control property.
        /// </summary>
        [XmlAttribute("metaValue")]
        public string MetaValue
        {
            get { return _metaValue; }
            set { _metaValue = value; }
        }

        /// <summary>
        /// Gets or sets the Async tag of the control property.
        /// </summary>
        [XmlAttribute("async")]
        public string Async
        {
            get { return _async; }
            set { _async = value; }
        }
        

        /// <summary>
        /// Starts as an empty list, so a property with no param elements yields zero parameters,
        /// not null.
        /// </summary>
        private List<Parameter> _parameters = new List<Parameter>();
        /// <summary>
        /// Gets or sets the value list of the control property.
        /// </summary>
        [XmlElement("param")]
        public List<Parameter> Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        /// <summary>
        /// Gets or sets the overrideContext of the control property.
        /// </summary>
        [XmlAttribute("overrideContext")]
        public string OverrideContext
        {
            get { return _overrideContext;  }
            set { _overrideContext = value; }
        }

    }

  
}
