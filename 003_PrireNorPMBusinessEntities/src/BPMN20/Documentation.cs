using System;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20 
{
    /// <summary>
    /// A documentation object is defined that can be referenced by its id when it is included in a Package, 
    /// Process, or a Scope as a child.  It can also be nested within other objects. For example, it is nested
    /// in a BaseElement.  When a documentation object is nested within other objects, it does 
    /// not use the id because it is identified by being nested within the referencing object. This object was taken from nonexecution
    /// compliance BPMN2
    /// </summary>
    [Serializable]
    [XmlRoot("documentation", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [XmlType(TypeName = "tDocumentation", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DesignerCategory("code")]
    public class Documentation : CloneableObject<Documentation> 
    {
        
        private string _textFormat;
        /// <summary>
        /// Constructor
        /// </summary>
        public Documentation()
        {
            _textFormat = "text/plain";
        }
        
        [XmlAttribute(AttributeName = "id", DataType = "ID")]
        public string Id { get; set; }
        
        
        [XmlAttribute(AttributeName = "textFormat")]
        [DefaultValue("text/plain")]
        public string TextFormat 
        {
            get { return _textFormat; }
            set { _textFormat = value; }
        }
        
        [XmlText()]
        public string Text { get; set; }
    }
}
