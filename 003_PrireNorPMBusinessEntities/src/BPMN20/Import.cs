using System;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "tImport", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.Xml.Serialization.XmlRootAttribute("import", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class Import
    {
        private string _namespaceField;

        private string _locationField;

        private string _importTypeField;

        /// <summary>
        /// Gets or sets the namespace.
        /// </summary>
        /// <value>The namespace.</value>
        [XmlAttribute(DataType = "anyURI", AttributeName = "namespace")]
        public string Namespace
        {
            get { return _namespaceField; }
            set { _namespaceField = value; }
        }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>The location.</value>
        [XmlAttribute]
        public string location
        {
            get { return _locationField; }
            set { _locationField = value; }
        }

        /// <summary>
        /// Gets or sets the type of the import.
        /// </summary>
        /// <value>The type of the import.</value>
        [XmlAttribute(DataType = "anyURI")]
        public string importType
        {
            get { return _importTypeField; }
            set { _importTypeField = value; }
        }
    }
}
