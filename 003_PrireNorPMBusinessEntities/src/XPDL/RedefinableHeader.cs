/*
 * XPDL redefinable header with author, version, codepage, country key and responsibles as child
 * elements and a publication status attribute.
 */
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    [XmlRoot(IsNullable = false)]
    public class RedefinableHeader
    {
        public Author Author;
        public Version Version;
        public Codepage Codepage;
        public Countrykey Countrykey;
        public Responsibles Responsibles;

        [XmlAnyElement]
        public System.Xml.XmlElement[] Any;

        [XmlAttribute]
        public RedefinableHeaderPublicationStatus PublicationStatus;

        /// <summary>
        /// PublicationStatus is written only when this is true, since an enum field has no null to
        /// mark it absent.
        /// </summary>
        [XmlIgnore]
        public bool PublicationStatusSpecified;

        [XmlAnyAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
