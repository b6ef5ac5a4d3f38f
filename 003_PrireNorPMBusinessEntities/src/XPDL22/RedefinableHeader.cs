/*
 * Maps the redefinable header of the XPDL 2.2 namespace: author, version, codepage, country key
 * and responsibles as child elements, plus an optional publication status attribute. Version and
 * PublicationStatus come from the XPDL model through aliases, and content not mapped here is kept
 * in Any and AnyAttr.
 */
using System.CodeDom.Compiler;
using RedefinableHeaderPublicationStatus = PrireNor.PM.BusinessEntities.XPDL.RedefinableHeaderPublicationStatus;
using Version = PrireNor.PM.BusinessEntities.XPDL.Version;

namespace PrireNor.PM.BusinessEntities.XPDL22 {
    
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Serializable()]
    public class RedefinableHeader {
        
        public Author Author;
        
        public Version Version;
        
        public Codepage Codepage;
        
        /// <summary>
        /// The XML element is Countrykey with a lower-case k, unlike the field name.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Countrykey")]
        public Countrykey CountryKey;
        
        public Responsibles Responsibles;
        
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
        
        /// <summary>
        /// Written only when PublicationStatusSpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public RedefinableHeaderPublicationStatus PublicationStatus;
        
        /// <summary>
        /// XmlSerializer sets this to true when it reads a PublicationStatus attribute and checks
        /// it before writing.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PublicationStatusSpecified;
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
