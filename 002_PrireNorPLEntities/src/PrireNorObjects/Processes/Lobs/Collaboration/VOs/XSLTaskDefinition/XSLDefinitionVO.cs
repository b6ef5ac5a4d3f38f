#region Prirenor Directives

#region System namespaces


#endregion System namespaces
#region Namespace References
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDDefinition;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition;
using PrireNor.PL.Entities.Interfaces;
#endregion Namespace References

#endregion Prirenor Directives

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSLTaskDefinition
{
    /// <summary>
    /// Combines the three inputs used to build the XSL: the message schema, the XML mapping and the
    /// task schema. Any of them may be null, because the constructor does not check them.
    /// </summary>
    public class XSLDefinitionVO : IValueObject
    {
        private MessageXSDDefinitionVO _xsdDef; // Xsd Definition
        private MessageXMLMappingVO _xmlMapping; // Xml Mapping
        private XSDTaskDefinitionVO _xsdTaskDef; // Xsd Task Defitnition

        /// <summary>
        /// Gets or sets Xsd Definition
        /// </summary>
        public MessageXSDDefinitionVO XSDDefinition
        {
            get
            {
                return this._xsdDef;
            }
            set
            {
                this._xsdDef = value;
            }
        }

        /// <summary>
        /// Gets or sets Xml Mapping
        /// </summary>
        public MessageXMLMappingVO XMLMapping
        {
            get
            {
                return this._xmlMapping;
            }
            set
            {
                this._xmlMapping = value;
            }
        }

        /// <summary>
        /// Gets or sets Xsd Task Definition
        /// </summary>
        public XSDTaskDefinitionVO XSDTaskDefinition
        {
            get
            {
                return this._xsdTaskDef;
            }
            set
            {
                this._xsdTaskDef = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XSLDefinitionVO"/> class
        /// Initializes with certain attributes xsdDef, xmlMapping, and xsdTaskDefinition
        /// </summary>
        /// <param name="xsdDef">definition</param>
        /// <param name="xmlMapping">mapping</param>
        /// <param name="xsdTaskDefinition">task definition</param>
        public XSLDefinitionVO (MessageXSDDefinitionVO xsdDef, MessageXMLMappingVO xmlMapping, XSDTaskDefinitionVO xsdTaskDefinition)
        {
            // Each one is stored by reference, so changes made later to the shared value objects
            // show up in this object.
            this.XSDDefinition = xsdDef;
            this.XMLMapping = xmlMapping;
            this.XSDTaskDefinition = xsdTaskDefinition;
        }
    }
}
