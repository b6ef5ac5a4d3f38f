using PrireNor.Defs;
using System;
using System.Xml;

namespace PrireNor.Web.Interfaces.WorkflowEngine
{
    /// <summary>
    /// Workflow manager interface
    /// </summary>
    public interface IWorkflowManagerFacade
    {
        /// <summary>
        /// Executes an action button
        /// </summary>
        /// <param name="actionButtonGuid">Action button action</param>
        /// <param name="caseGuid">Current process</param>
        /// <param name="workItemGuid">Current task</param>
        /// <param name="userName">User Name</param>
        /// <param name="domain">Domain</param>
        void ExecuteTaskAction(Guid actionButtonGuid, Guid caseGuid, Guid workItemGuid, string userName, string domain);

        /// <summary>
        /// Validates the email address from request
        /// </summary>
        /// <param name="userName">User request</param>
        /// <param name="domain">Domain</param>
        /// <param name="fromEmailAddress">action email address</param>
        void ValidateFromEmailAddress(string userName, string domain, string fromEmailAddress);

        /// <summary>
        /// Validates the safe work item request and apply it
        /// </summary>
        /// <param name="caseGuid">Case</param>
        /// <param name="workItemGuid">WorkItem</param>
        /// <param name="userName">User request</param>
        /// <param name="domain">Domain</param>
        /// <param name="entitiesXml">Entities related to safe request</param>
        void DoWorkItem(Guid caseGuid, Guid workItemGuid, string userName, string domain, XmlDocument entitiesXml);
    }
}
