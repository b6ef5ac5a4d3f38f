using System.Xml.Schema;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDDefinition
{
    /// <summary>
    /// Simple node representation
    /// </summary>
    public class SimpleNode
    {
        /// <summary>
        /// Nodes built with the error constructor leave these fields null, and only NodeError is
        /// set.
        /// </summary>
        string _name;
        string _xsdType;
        XmlSchemaAnnotation _annotation;
        /// <summary>
        /// Represents the node error
        /// </summary>
        private InvalidNode _nodeError;

        /// <summary>
        /// Gets or sets Name
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets XSDType
        /// </summary>
        public string XSDType
        {
            get { return _xsdType; }
            set { _xsdType = value; }
        }

        /// <summary>
        /// Gets or sets Annotation
        /// </summary>
        public XmlSchemaAnnotation Annotation
        {
            get { return _annotation; }
            set { _annotation = value; }
        }

        /// <summary>
        /// Gets or sets NodeError
        /// </summary>
        public InvalidNode NodeError
        {
            get { return _nodeError; }
            set { _nodeError = value; }
        }

        /// <summary>
        /// Constructor default
        /// </summary>
        public SimpleNode()
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleNode"/> class.
        /// </summary>
        /// <param name="name">representation name</param>
        /// <param name="xsdType">xsd type</param>
        /// <param name="annotation">representation annotation</param>
        public SimpleNode(string name, string xsdType, XmlSchemaAnnotation annotation)
        {
            Name = name;
            XSDType = xsdType;
            Annotation = annotation;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleNode"/> class.
        /// </summary>
        /// <param name="nodeError">The node error</param>
        public SimpleNode(InvalidNode nodeError)
        {
            _nodeError = nodeError;
        }
    }
}
