using System.Xml;
using System.Xml.Serialization;
using PriorityUnit = PrireNor.PM.BusinessEntities.XPDL.PriorityUnit;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    using Documentation = PrireNor.PM.BusinessEntities.XPDL.Documentation;

    /// <summary>
    /// Package metadata of an XPDL 2.2 document. The serializer emits the child elements in field
    /// declaration order, so reordering fields changes the output order.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class PackageHeader
    {
        public XPDLVersion XPDLVersion;

        public Vendor Vendor;

        public Created Created;

        public ModificationDate ModificationDate;

        public Description Description;

        public Documentation Documentation;

        public PriorityUnit PriorityUnit;

        public CostUnit CostUnit;

        public VendorExtensions VendorExtensions;

        /// <summary>
        /// Not part of the XPDL schema: the modeler's own version marks, written only when the
        /// export is not XPDL compliant.
        /// </summary>
        [XmlElement("CreationVersion")]
        public string CreationVersion;

        [XmlElement("Version")]
        public string Version;

        public Modifications Modifications;

        [XmlAnyElement]
        public XmlElement[] Any;

        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;
    }
}
