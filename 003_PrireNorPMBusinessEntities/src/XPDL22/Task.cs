/*
 * Maps an XPDL 2.2 task as a choice among task kinds, all held in the single Item field, with
 * extra attributes kept. The script and reference task types come from the XPDL namespace through
 * aliases.
 */
using System.Xml.Serialization;
using TaskReference = PrireNor.PM.BusinessEntities.XPDL.TaskReference;
using TaskScript = PrireNor.PM.BusinessEntities.XPDL.TaskScript;
namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.og/2009/XPDL2.2", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Task
    {
        /// <summary>
        /// When reading, the child element's name picks the type stored in Item. When writing,
        /// Item's runtime type picks the element name, so a value of a type not listed here cannot
        /// be serialized.
        /// </summary>
        [XmlElement("TaskScript", typeof(TaskScript))]
        [XmlElement("TaskService", typeof(TaskService))]
        [XmlElement("TaskApplication", typeof(TaskApplication))]
        [XmlElement("TaskBusinessRule", typeof(TaskBusinessRule))]
        [XmlElement("TaskSend", typeof(TaskSend))]
        [XmlElement("TaskReceive", typeof(TaskReceive))]
        [XmlElement("TaskReference", typeof(TaskReference))]
        [XmlElement("TaskUser", typeof(TaskUser))]
        [XmlElement("TaskManual", typeof(TaskManual))]
        public object Item;
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
