/*
 * Maps a join: its type, its exclusive kind, its incoming condition and any unknown content. Both
 * enum types come from the XPDL namespace through aliases.
 */
using System.Xml.Serialization;
using System.ComponentModel;
using JoinExclusiveType = PrireNor.PM.BusinessEntities.XPDL.JoinExclusiveType;
using JoinType = PrireNor.PM.BusinessEntities.XPDL.JoinType;
namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Join
    {
        [XmlAnyElement()]
        public System.Xml.XmlElement[] Any;
        [XmlAttribute()]
        public JoinType Type;
        /// <summary>
        /// Type is written only while TypeSpecified is true, and reading a Type attribute sets it
        /// to true, so a new object writes no Type attribute.
        /// </summary>
        [XmlIgnore()]
        public bool TypeSpecified;
        /// <summary>
        /// The serializer leaves this attribute out when its value equals Data.
        /// </summary>
        [XmlAttribute()]
        [DefaultValue(JoinExclusiveType.Data)]
        public JoinExclusiveType ExclusiveType;
        [XmlAttribute()]
        public string IncomingCondition;
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
