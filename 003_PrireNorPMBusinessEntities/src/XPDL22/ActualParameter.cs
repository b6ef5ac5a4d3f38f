using System;
using System.Xml.Serialization;
using Assignments = PrireNor.PM.BusinessEntities.XPDL.Assignments;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public partial class ActualParameter
    {
        private System.Collections.Generic.List<string> _source;

        public ExpressionType FormalExpression;

        [System.Xml.Serialization.XmlElementAttribute("Source", DataType = "NMTOKEN")]
        public System.Collections.Generic.List<string> Source
        {
            get
            {
                if ((this._source == null))
                {
                    this._source = new System.Collections.Generic.List<string>();
                }
                return this._source;
            }
            set
            {
                this._source = value;
            }
        }

        public Assignments Assignments;

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "NMTOKEN")]
        public string Id;

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "NMTOKEN")]
        public string Target;
    }
}
