/*
 * Maps multi-instance loop settings: condition expressions, loop counter, ordering and flow
 * condition, plus any unknown elements and attributes.
 */
using System.Xml.Serialization;
using System.ComponentModel;
using LoopMultiInstanceMI_FlowCondition = PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_FlowCondition;
using LoopMultiInstanceMI_Ordering = PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_Ordering;
namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LoopMultiInstance
    {
        /// <summary>
        /// These expression-typed conditions are written as child elements. The same names also
        /// appear as obsolete string attributes below.
        /// </summary>
        public ExpressionType MI_Condition;
        public ExpressionType ComplexMI_FlowCondition;
        [XmlAnyElement()]
        public System.Xml.XmlElement[] Any;
        /// <summary>
        /// This is the attribute form of MI_Condition. It can share the name with the element field
        /// because XML keeps elements and attributes apart.
        /// </summary>
        [XmlAttribute("MI_Condition")]
        [System.ObsoleteAttribute()]
        public string MI_Condition_Deprecated;
        /// <summary>
        /// The xsd integer type has no fixed size, so the counter is held as a string and is not
        /// range-checked.
        /// </summary>
        [XmlAttribute(DataType = "integer")]
        public string LoopCounter;
        [XmlAttribute("ComplexMI_FlowCondition")]
        [System.ObsoleteAttribute()]
        public string ComplexMI_FlowCondition_Deprecated;
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        /// <summary>
        /// The field starts as Parallel, which is also its declared default, so a missing attribute
        /// reads as Parallel and Parallel is not written. MI_FlowCondition works the same way with
        /// All.
        /// </summary>
        [XmlAttribute()]
        [DefaultValue(LoopMultiInstanceMI_Ordering.Parallel)]
        public LoopMultiInstanceMI_Ordering MI_Ordering = LoopMultiInstanceMI_Ordering.Parallel;
        [XmlAttribute()]
        [DefaultValue(LoopMultiInstanceMI_FlowCondition.All)]
        public LoopMultiInstanceMI_FlowCondition MI_FlowCondition = LoopMultiInstanceMI_FlowCondition.All;
    }
}
