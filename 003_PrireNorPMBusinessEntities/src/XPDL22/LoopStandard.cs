/*
 * Maps an XPDL 2.2 LoopStandard element: the loop condition is a child expression, while the
 * maximum, counter and test time are attributes, and unmapped content is kept in Any and AnyAttr.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class LoopStandard
    {
        [XmlElement("LoopCondition")]
        public ExpressionType LoopCondition;

        /// <summary>
        /// LoopMaximum and LoopCounter stay strings, copied as written without any numeric parsing.
        /// </summary>
        [XmlAttribute("LoopMaximum")]
        public string LoopMaximum;

        /// <summary>
        /// The enum is shared with the XPDL model namespace; having no Specified partner, it is
        /// always written, holding the enum's default value when never set.
        /// </summary>
        [XmlAttribute("TestTime")]
        public PrireNor.PM.BusinessEntities.XPDL.LoopStandardTestTime TestTime;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;

        [XmlAttribute("LoopCounter")]
        public string LoopCounter;
    }
}
