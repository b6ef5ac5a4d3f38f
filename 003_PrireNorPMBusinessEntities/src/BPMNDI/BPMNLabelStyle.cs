using System;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMNDI
{
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.0.30319.1")]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlType(Namespace = "http://www.omg.org/spec/BPMN/20100524/DI")]
    [XmlRoot(Namespace = "http://www.omg.org/spec/BPMN/20100524/DI", IsNullable = false)]
    public class BPMNLabelStyle : Style
    {
        [XmlElement(Namespace = "http://www.omg.org/spec/DD/20100524/DC")]
        public Font Font { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.omg.org/spec/DD/20100524/DC")]
    public class Font
    {
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "size")]
        public double Size { get; set; }

        [XmlIgnore]
        public bool SizeSpecified { get; set; }

        [XmlAttribute(AttributeName = "isBold")]
        public bool IsBold { get; set; }

        [XmlIgnore]
        public bool IsBoldSpecified { get; set; }

        [XmlAttribute(AttributeName = "isItalic")]
        public bool IsItalic { get; set; }

        [XmlIgnore]
        public bool IsItalicSpecified { get; set; }

        [XmlAttribute(AttributeName = "isUnderline")]
        public bool IsUnderline { get; set; }

        [XmlIgnore]
        public bool IsUnderlineSpecified { get; set; }

        [XmlAttribute(AttributeName = "isStrikeThrough")]
        public bool IsStrikeThrough { get; set; }

        [XmlIgnore]
        public bool IsStrikeThroughSpecified { get; set; }
    }
}
