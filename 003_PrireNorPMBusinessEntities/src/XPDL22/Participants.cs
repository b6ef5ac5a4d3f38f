/*
 * Wraps the participant list. Each item is written as a Participant element directly under this
 * element, and unknown elements or attributes are kept and written back.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Participants
    {
        private List<Participant> _participant;
        [XmlAnyElement()]
        public System.Xml.XmlElement[] Any;
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        [XmlElement("Participant")]
        public List<Participant> Participant
        {
            get
            {
                // The first read creates an empty list, so adding participants needs no null
                // check. Setting null makes the next read start a new empty list.
                if ((_participant == null))
                {
                    _participant = new List<Participant>();
                }
                return _participant;
            }
            set
            {
                _participant = value;
            }
        }
    }
}
