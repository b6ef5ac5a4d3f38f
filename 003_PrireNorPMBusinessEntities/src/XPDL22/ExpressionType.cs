using System;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    public partial class ExpressionType
    {
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Items;

        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ScriptType;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ScriptVersion;

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "anyURI")]
        public string ScriptGrammar;

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
