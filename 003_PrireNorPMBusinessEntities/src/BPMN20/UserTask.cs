/*
 * Maps the BPMN 2.0 userTask element, adding renderings and an implementation attribute to the
 * task base. It also holds the BA settings, which carry XmlIgnore, so XmlSerializer neither reads
 * nor writes them and a round trip through this type's XML leaves them at 0, false or null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable()]
    [XmlType(TypeName = "tUserTask", Namespace = Namespaces.BPMN20)]
    [XmlRoot("userTask", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class UserTask : Task
    {
        /// <summary>
        /// Each rendering is written as its own rendering element directly under the task, without
        /// a wrapper, and the initializer keeps the list non-null.
        /// </summary>
        [XmlElement("rendering")]
        public List<Rendering> Renderings { get; set; } = new List<Rendering>();

        /// <summary>
        /// The DefaultValue and the initializer agree, so "##unspecified" is left out on write and
        /// comes back when the attribute is absent on read.
        /// </summary>
        [XmlAttribute(AttributeName = "implementation"), DefaultValue("##unspecified")]
        public string Implementation { get; set; } = "##unspecified";

        /// <summary>
        /// The task kind and the element kind below are fixed for every instance of this class,
        /// whatever its settings.
        /// </summary>
        public override TaskType TaskType
        {
            get { return TaskType.User; }
        }

        public override ElementType ElementType
        {
            get { return ElementType.UserTask; }
        }

        /// <summary>
        /// Cost (BA)
        /// </summary>
        [XmlIgnore]
        public int BACost { get; set; }

        /// <summary>
        /// Priority (BA)
        /// </summary>
        [XmlIgnore]
        public int BAPriority { get; set; }

        /// <summary>
        /// HelpText (BA)
        /// </summary>
        [XmlIgnore]
        public string BAHelpText { get; set; }

        /// <summary>
        /// UrlHelp (BA)
        /// </summary>
        [XmlIgnore]
        public string BAUrlHelp { get; set; }

        /// <summary>
        /// Reassign (BA)
        /// </summary>
        [XmlIgnore]
        public bool BAReassign { get; set; }

        /// <summary>
        /// Notify (BA)
        /// </summary>
        [XmlIgnore]
        public bool BANotify { get; set; }

        /// <summary>
        /// Duration (BA)
        /// </summary>
        [XmlIgnore]
        public int? BADuration { get; set; }

        /// <summary>
        /// IsSingleton (BA)
        /// </summary>
        [XmlIgnore]
        public bool BAIsSingleton { get; set; }

        /// <summary>
        /// TimerEventDuration (BA)
        /// </summary>
        [XmlIgnore]
        public int? BATimerEventDuration { get; set; }
    }
}
