/*
 * Maps an XPDL 2.2 Condition element for XmlSerializer: an optional Expression child, mixed text
 * content and an optional Type attribute. Unknown attributes are kept so they survive a read and
 * write.
 */
using System;
using System.Xml.Serialization;
using ConditionType = PrireNor.PM.BusinessEntities.XPDL.ConditionType;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public partial class Condition
    {
        [System.Xml.Serialization.XmlElementAttribute("Expression")]
        public ExpressionType Expression;

        /// <summary>
        /// XmlText on an array collects each text run of the element, so a plain-text condition
        /// lands here rather than in Expression.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ConditionType Type;

        /// <summary>
        /// Type is written only while this flag is true.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified;

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
