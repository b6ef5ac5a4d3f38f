using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [SerializableAttribute]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [XmlType(TypeName = "tExtension", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRootAttribute("extension", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public class Extension
    {
        #region Member Variables
        private bool _mustUnderstand;
        #endregion

        #region Constructors and Initializations
        public Extension()
        {
            _mustUnderstand = false;
        }
        #endregion

        #region Public Properties
        [XmlElement("documentation")]
        public Documentation[] Documentation { get; set; }

        [XmlAttribute(AttributeName = "definition")]
        public System.Xml.XmlQualifiedName Definition { get; set; }

        [DefaultValueAttribute(false)]
        [XmlAttribute(AttributeName = "mustUnderstand")]
        public bool MustUnderstand
        {
            get
            {
                return this._mustUnderstand;
            }
            set
            {
                this._mustUnderstand = value;
            }
        }
        #endregion
    }
}
