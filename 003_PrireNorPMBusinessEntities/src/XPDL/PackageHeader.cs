/*
 * Maps the XPDL package header to XML and collects version, vendor, dates, units, description and
 * modification data as child elements. XPDLVersion, Vendor, PriorityUnit and CostUnit each hold
 * only element text plus any extra attributes. Created and VendorExtensions come from XPDL22 by
 * alias.
 */
using System;
using System.CodeDom.Compiler;
using System.Xml;
using System.Xml.Serialization;
using VendorExtensions = PrireNor.PM.BusinessEntities.XPDL22.VendorExtensions;
using Created = PrireNor.PM.BusinessEntities.XPDL22.Created;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    [XmlRootAttribute(IsNullable=false)]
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
        /// CreationVersion and Version are plain string elements written as text and left out when
        /// null.
        /// </summary>
        [XmlElement("CreationVersion")]
        public string CreationVersion;
        
        [XmlElement("Version")]
		public string Version;
        
        public Modifications Modifications;
        
        [XmlAnyElementAttribute()]
        public XmlElement[] Any;
        
        [XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    [XmlRootAttribute(IsNullable=false)]
    public class XPDLVersion
    {
        /// <summary>
        /// Extra attributes on the element are kept here, and the text content goes to Value.
        /// Vendor, PriorityUnit and CostUnit use the same pair.
        /// </summary>
        [XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;

        [XmlTextAttribute()]
        public string Value;
    }

    [XmlRootAttribute(IsNullable=false)]
    public class Vendor
    {
        [XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;

        [XmlTextAttribute()]
        public string Value;
    }

    [XmlRootAttribute(IsNullable=false)]
    public class PriorityUnit
    {
        [XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;

        [XmlTextAttribute()]
        public string Value;
    }

    [XmlRootAttribute(IsNullable=false)]
    public class CostUnit
    {
        [XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;

        [XmlTextAttribute()]
        public string Value;
    }
}
