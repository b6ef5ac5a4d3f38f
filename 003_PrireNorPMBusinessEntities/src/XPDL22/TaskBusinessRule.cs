/*
 * Maps a business-rule task, recording how it is implemented, plus any extra attributes.
 */
using System.Xml.Serialization;
using System.ComponentModel;
namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TaskBusinessRule
    {
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        /// <summary>
        /// The XML attribute is named BusinessRuleTaskImplementation, not after the field. The
        /// field starts as Other, which is also its default, so a missing attribute reads as Other
        /// and Other is not written.
        /// </summary>
        [XmlAttribute("BusinessRuleTaskImplementation")]
        [DefaultValue(BusinessRuleTaskImplementation.Other)]
        public BusinessRuleTaskImplementation Implementation = BusinessRuleTaskImplementation.Other;
    }
}
