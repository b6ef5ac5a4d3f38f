/*
 * Carries the inputs for one interface call: which interface instance to run (by id or guid), the
 * scope and context entity with an XPath, the kind of caller, and work item and task details. All
 * data lives in plain settable properties; only the radication number has a guard on assignment.
 */
using Prirenor.BusinessEntities.Processes;
using PrireNor.EntityManager;
using PrireNor.PAL;
using PrireNor.WFES.Interfaces.Model;
using System;

namespace PrireNor.WFES.Interfaces.Model
{
    public class InterfaceManagerDataModel
    {
        /// <summary>
        /// The field starts empty and the setter below ignores null, so RadicationNumber never
        /// returns null.
        /// </summary>
        private string _radicationNumber = string.Empty;

        public enum InterfaceCaller
        {
            TaskEvent,
            OldRenderButton,
            RenderButton,
            // A business rule or a transfer (InterfaceManagerLegacy).
            RuleOrTransfer
        }

        public Int32 IdInterfaceInstance { get; set; }
        public string GuidInterfaceInstance { get; set; }
        public IScopeable Scopeable { get; set; }
        public CEntity ContextEntity { get; set; }
        public string ContextXPath { get; set; }
        public InterfaceCaller Caller { get; set; }

        public string RadicationNumber
        {
            get { return _radicationNumber; }
            set
            {
                // Assigning null keeps the previous value instead of clearing it.
                if (value != null)
                {
                    _radicationNumber = value;
                }
            }
        }

        public string TaskName { get; set; }
        public string WorkItemId { get; set; }
        public bool SupportScopes { get; set; }
        public string AppEntityName { get; set; }
        public InterfaceInstance InterfaceInstance { get; set; }
        public InternalInterfaceEnviroment InterfaceInstanceEnvironment { get; set; }

        public InterfaceManagerDataModel()
        {
        }
    }
}
