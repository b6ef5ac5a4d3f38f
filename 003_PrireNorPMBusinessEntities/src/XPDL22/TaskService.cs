/*
 * Maps a task's service settings in the XPDL 2.2 namespace: input and output messages, the web
 * service operation and a list of fault catches. The implementation attribute is left out when it
 * is WebService. The fault list is created on first access, and unmapped content goes to Any and
 * AnyAttr.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using MessageType = PrireNor.PM.BusinessEntities.XPDL.MessageType;
using TaskServiceImplementation = PrireNor.PM.BusinessEntities.XPDL.TaskServiceImplementation;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Serializable]
    public class TaskService
    {
        /// <summary>
        /// MessageIn and MessageOut share the XPDL MessageType through an alias and are written
        /// only when not null.
        /// </summary>
        public MessageType MessageIn;

        public MessageType MessageOut;

        public WebServiceOperation WebServiceOperation;

        /// <summary>
        /// Backing field for WebServiceFaultCatch; null until first read or after null is assigned.
        /// </summary>
        private List<WebServiceFaultCatch> _webServiceFault;

        /// <summary>
        /// Each entry becomes a repeated WebServiceFaultCatch element with no wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("WebServiceFaultCatch")]
        public List<WebServiceFaultCatch> WebServiceFaultCatch
        {
            get
            {
                // Recreates an empty list whenever the field is null, so callers never receive
                // null.
                if (_webServiceFault == null)
                {
                    _webServiceFault = new List<WebServiceFaultCatch>();
                }
                return this._webServiceFault;
            }
            set
            {
                this._webServiceFault = value;
            }
        }

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        /// <summary>
        /// The field is not initialised, so a new instance holds the enum's zero value; the
        /// attribute is omitted only when the value is WebService.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(TaskServiceImplementation.WebService)]
        public TaskServiceImplementation Implementation;

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
