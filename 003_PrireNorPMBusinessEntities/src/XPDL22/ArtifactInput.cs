/*
 * Maps an XPDL 2.2 artifact input: the artifact id it refers to and whether it is needed to start.
 * Unknown child elements and attributes are kept so they survive a read-and-write cycle.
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
    public class ArtifactInput
    {
        [XmlAnyElement()]
        public System.Xml.XmlElement[] Any;
        [XmlAttribute(DataType = "NMTOKEN")]
        public string ArtifactId;
        /// <summary>
        /// The field starts as true and the declared default is true, so a missing attribute reads
        /// as true and a true value is not written.
        /// </summary>
        [XmlAttribute()]
        [DefaultValue(true)]
        public bool RequiredForStart = true;
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
