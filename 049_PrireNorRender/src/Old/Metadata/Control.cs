/*
 * Models one client control built from an xml definition. The constructor parses each child
 * element of the root into a ControlProperty and keeps both an ordered list and a lookup by name.
 * ToString emits a div whose properties attribute holds the id and each property's current value
 * as JSON. Values start empty and are filled later by a processor, so the HTML shows whatever has
 * been evaluated when ToString runs.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Prirenor.UtilCommon.JSON;

namespace PrireNor.Render.Old.Metadata {
    /// <summary>
    /// Represents a client control
    /// </summary>
    public class Control {

        #region Attributes
        private string _xml;
        private List<ControlProperty> _properties;
        private Dictionary<string, ControlProperty> _propertiesHash;
        /// <summary>
        /// -1 marks a control created without an identifier, as the single-argument constructor
        /// does.
        /// </summary>
        private int _idRender = -1;
        #endregion

        #region Properties
        /// <summary>
        /// Get or set the identifier
        /// </summary>
        public int IdRender {
            get { return _idRender; }
            set { _idRender = value; }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Create an instance of the control from the specified xml definition.
        /// </summary>
        /// <param name="xml">xml definition</param>
        public Control(string xml) : this(-1, xml) {
        }

        /// <summary>
        /// Create an instance of the control from the specified xml definition.
        /// </summary>
        /// <param name="idRender">identifier</param>
        /// <param name="xml">xml definition</param>
        public Control(int idRender, string xml) {
            _xml = xml;
            _idRender = idRender;
            // Parsing happens during construction, so malformed xml, or a property element with no
            // name or type attribute, makes the constructor itself fail.
            processProperties();
        }
        #endregion

        #region Overriden methods

        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            sb.Append("<div class=\"ui-prirenor-render\" ");
            JSONObject properties = new JSONObject();
            // The identifier goes into the same JSON object as the properties, ahead of them.
            properties.put("id", IdRender);
            foreach (ControlProperty property in _properties) {
                properties.put(property.Name, property.toJSONValue());
            }
            string sProps = properties.ToString();
            // Double quotes become single quotes so the JSON can sit inside the double-quoted HTML
            // attribute. Quotes inside values are converted too, for example {"id":5} becomes
            // {'id':5}.
            sProps = sProps.Replace("\"", "'");
            sb.Append("properties=\"" + sProps + "\"");
            sb.Append("></div>");
            return sb.ToString();
        }
        #endregion

        #region iterators

        /// <summary>
        /// Get the control property by name
        /// </summary>
        /// <param name="name">control name</param>
        /// <returns></returns>
        public ControlProperty this[string name] {
            // Dictionary indexer, so an unknown name throws KeyNotFoundException instead of
            // returning null.
            get { return _propertiesHash[name]; }
        }

        /// <summary>
        /// Get all properties associated to the control
        /// </summary>
        public List<ControlProperty> Properties {
            get { return _properties; }
        }

        #endregion

        #region Instance methods
        /// <summary>
        /// Processing control properties
        /// </summary>
        private void processProperties() {
            _properties = new List<ControlProperty>();
            _propertiesHash = new Dictionary<string, ControlProperty>();

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(_xml);

            // Reads the children of the document's first node. The root element must therefore
            // come first in the xml; if a declaration or comment came before it, FirstChild would
            // be that node.
            foreach (XmlNode config in doc.FirstChild.ChildNodes) {
                string sName = config.Attributes["name"].Value;
                string sType = config.Attributes["type"].Value;
                string sMetaValue = "";
                // metaValue is optional and defaults to empty; it becomes the property's
                // definition.
                if(config.Attributes["metaValue"] != null) {
                    sMetaValue = config.Attributes["metaValue"].Value;
                }

                ControlPropertyType type;
                // Any type string not listed, including case variants such as Rule, falls back to
                // a constant.
                switch (sType) {
                    case "rule":
                        type = ControlPropertyType.RULE;
                        break;
                    case "xpath":
                        type = ControlPropertyType.XPATH;
                        break;
                    case "list":
                        type = ControlPropertyType.LIST;
                        break;
                    default:
                        type = ControlPropertyType.CONST;
                        break;
                }
                ControlProperty property = new ControlProperty(type, sName, sMetaValue);

                string sAsynchValue = config.Attributes["async"] != null ? config.Attributes["async"].Value : "false";
                // async defaults to false. Convert.ToBoolean accepts only true or false text, in
                // any case, and throws on other values.
                property.Asynch = System.Convert.ToBoolean(sAsynchValue);
                _properties.Add(property);
                // Add throws on a duplicate name, so each property name must be unique within one
                // control.
                _propertiesHash.Add(sName, property);
            }
        }
        #endregion

    }
}
