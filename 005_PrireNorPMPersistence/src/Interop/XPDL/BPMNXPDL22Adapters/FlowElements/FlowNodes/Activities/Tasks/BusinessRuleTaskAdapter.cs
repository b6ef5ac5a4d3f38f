/*
 * Converts business rule tasks between the BPMN model and XPDL TaskBusinessRule elements, and
 * carries only the Implementation setting. Persisting maps the BPMN implementation string to the
 * XPDL enum through XpdlBusinessRuleTaskImplementation. Loading passes the enum's name back to
 * TaskAdapter.GetBpmnImplementation to get a BPMN string.
 */
using System;

using PrireNor.Commons;

using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.BusinessEntities.Util;

using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Tasks.Interfaces;
using Task = PrireNor.PM.BusinessEntities.BPMN20.Task;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Tasks
{
    /// <summary>
    /// Adapter between BPMN 2.0 business rule tasks and XPDL 2.2
    /// </summary>
    internal class BusinessRuleTaskAdapter : IConcreteTaskAdapter
    {
        #region Methods

        public object PersistConcreteTaskItem(Task bpmnTask)
        {
            var bpmnBusinessRuleTask = bpmnTask.CastTo<BusinessRuleTask>();
            var xpdlBusinessRuleTask = new TaskBusinessRule();
                      
            #region Set Implementation

            xpdlBusinessRuleTask.Implementation = XpdlBusinessRuleTaskImplementation(bpmnBusinessRuleTask.Implementation);

            #endregion

            return xpdlBusinessRuleTask;
        }

        /// <summary>
        /// Gets the XPDL Business Rule Task Implementation.
        /// </summary>
        /// <param name="text"> Property text.</param>
        /// <returns>XPDL Business Rule Task Implementation.</returns>
        public static BusinessRuleTaskImplementation XpdlBusinessRuleTaskImplementation(string text)
        {
            // string.CompareTo is culture-sensitive and case-sensitive, so "##webservice" matches
            // none of the three markers. A null text throws NullReferenceException before any
            // comparison is made.
            if (text.CompareTo("##unspecified") == 0)
            {
                return BusinessRuleTaskImplementation.Unspecified;    
            }
            
            if (text.CompareTo("##WebService") == 0)
            {
                return BusinessRuleTaskImplementation.WebService;
            }

            if (text.CompareTo("##Other") == 0)
            {
                return BusinessRuleTaskImplementation.Other;
            }

            // Any other value falls back to Unspecified; for example "##Custom" maps to
            // Unspecified.
            return BusinessRuleTaskImplementation.Unspecified;
        }

        public Task LoadConcreteTask(object xpdlTaskItem)
        {
            var xpdlBusinessRuleTask = xpdlTaskItem.CastTo<TaskBusinessRule>();

            var bpmnBusinessRuleTask = new BusinessRuleTask();
            
            #region Set Implementation

            // Enum ToString gives the member name, so GetBpmnImplementation receives for example
            // "WebService", without the ## prefix that the persist direction matches on.
            bpmnBusinessRuleTask.Implementation = TaskAdapter.GetBpmnImplementation(xpdlBusinessRuleTask.Implementation.ToString());

            #endregion

            return bpmnBusinessRuleTask;
        }

        #endregion
    }
}
