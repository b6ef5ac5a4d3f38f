/*
 * Holds one XPDL implementation choice; the element name Task, SubFlow, Reference or No is taken
 * from the runtime type of Item.
 */
using System.Xml.Serialization;
using No = PrireNor.PM.BusinessEntities.XPDL22.No;
using Task = PrireNor.PM.BusinessEntities.XPDL22.Task;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    [XmlRoot(IsNullable = false)]
    public class Implementation
    {
        /// <summary>
        /// An object of any other type makes serialization fail, because only these four types map
        /// to element names.
        /// </summary>
        [XmlElement("Task", typeof(Task))]
        [XmlElement("SubFlow", typeof(SubFlow))]
        [XmlElement("Reference", typeof(Reference))]
        [XmlElement("No", typeof(No))]
        public object Item;

        /// <summary>
        /// Same as Item (the 2.2 adapters name the chosen element Type).
        /// </summary>
        [XmlIgnore]
        public object Type
        {
            get { return this.Item; }
            set { this.Item = value; }
        }

        [XmlAnyAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
