/*
 * Maps the XPDL 2.2 ConformanceClass element, which carries graph and BPMN portability conformance
 * levels as attributes. Unknown child elements and attributes are kept so they survive a read and
 * write.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using ConformanceClassBPMNModelPortabilityConformance = PrireNor.PM.BusinessEntities.XPDL.ConformanceClassBPMNModelPortabilityConformance;
using ConformanceClassGraphConformance = PrireNor.PM.BusinessEntities.XPDL.ConformanceClassGraphConformance;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public partial class ConformanceClass
    {
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        /// <summary>
        /// The field starts at NON_BLOCKED and DefaultValue names the same value, so XmlSerializer
        /// leaves the attribute out while it holds that value, and a missing attribute reads back
        /// as NON_BLOCKED.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [DefaultValue(ConformanceClassGraphConformance.NON_BLOCKED)]
        public ConformanceClassGraphConformance GraphConformance = ConformanceClassGraphConformance.NON_BLOCKED;

        /// <summary>
        /// This field has no initializer, so it begins at the enum's zero value, and the attribute
        /// is left out whenever the field equals NONE.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [DefaultValue(ConformanceClassBPMNModelPortabilityConformance.NONE)]
        public ConformanceClassBPMNModelPortabilityConformance BPMNModelPortabilityConformance;

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
