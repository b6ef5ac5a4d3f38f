/*
 * Holds a transition's restrictions as repeated TransitionRestriction elements in a list that is
 * created on first use, with unknown elements and attributes kept.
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
    public class TransitionRestrictions
    {
        /// <summary>
        /// Stays null until the property is first read or assigned.
        /// </summary>
        private List<TransitionRestriction> _transitionRestriction;
        [XmlAnyElement()]
        public System.Xml.XmlElement[] Any;
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        [XmlElement("TransitionRestriction")]
        public List<TransitionRestriction> TransitionRestriction
        {
            get
            {
                // Creating the list on the first read means the getter never returns null, so code
                // can call Add directly. Assigning null only resets the list to empty on the next
                // read.
                if ((_transitionRestriction == null))
                {
                    _transitionRestriction = new List<TransitionRestriction>();
                }
                return _transitionRestriction;
            }
            set
            {
                _transitionRestriction = value;
            }
        }
    }
}
