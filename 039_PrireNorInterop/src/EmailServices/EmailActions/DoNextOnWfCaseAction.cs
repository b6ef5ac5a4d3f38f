/*
 * Carries out a reply to a workflow email. Process first checks the sender address against the
 * user and domain in the reply, then ExecuteButtonAction runs the task action of the pressed
 * button. It then completes the work item with the reply text, which BuildEntitiesXml nests in an
 * XML document. Every input arrives already parsed in EmailInfo.
 */
using PrireNor.Cache;
using Prirenor.Injection.Attributes;
using PrireNor.Web.Interfaces.Integration.Messaging;
using PrireNor.Web.Interfaces.WorkflowEngine;
using System;
using System.Xml;

namespace PrireNor.Interop.EmailServices.EmailActions
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class DoNextOnWfCaseAction : IEmailExecutionAction
    {
        private readonly IWorkflowManagerFacade _workflowManager;

        public DoNextOnWfCaseAction(IWorkflowManagerFacade workflowManager)
        {
            _workflowManager = workflowManager;
        }

        public void Process(EmailInfo emailInfo)
        {
            _workflowManager.ValidateFromEmailAddress(emailInfo.UserName, emailInfo.Domain, emailInfo.Data.FromAddress);
            ExecuteButtonAction(emailInfo.CaseGuid, emailInfo.WorkItemGuid, emailInfo.UserName, emailInfo.Domain, emailInfo.PressedButtonGuid, emailInfo.ResponseData, emailInfo.ResponseXPath);
        }

        private void ExecuteButtonAction(string caseGuid, string workItemGuid, string userName, string domain, string pressedButtonGuid, string responseData, string responseXPath)
        {
            try
            {
                // The operation cache covers both workflow calls. It is unregistered in finally,
                // even when a GUID string is malformed or a call throws.
                CCacheManager.RegisterOperationCache();

                // new Guid throws FormatException on a malformed string, so that case stops before
                // any workflow call.
                Guid buttonGuid = new Guid(pressedButtonGuid);
                Guid cGuid = new Guid(caseGuid);
                Guid wiGuid = new Guid(workItemGuid);
                // The button's task action runs before DoWorkItem, so the work item is completed
                // only after the action has run.
                _workflowManager.ExecuteTaskAction(buttonGuid, cGuid, wiGuid, userName, domain);

                XmlDocument entityData = BuildEntitiesXml(responseData, responseXPath);
                _workflowManager.DoWorkItem(cGuid, wiGuid, userName, domain, entityData);

            }
            finally
            {
                CCacheManager.UnregisterOperationCache();
            }
        }

        /// <summary>
        /// Nests the reply text under Entities along a dotted path. Example: "&lt;Case.Comment&gt;"
        /// loses its first and last characters, splits into Case and Comment, and gives
        /// &lt;Entities&gt;&lt;Case&gt;&lt;Comment&gt;text&lt;/Comment&gt;&lt;/Case&gt;&lt;/Entities&gt;.
        /// A null or empty path leaves an empty Entities element.
        /// </summary>
        private XmlDocument BuildEntitiesXml(string responseData, string responseXPath)
        {
            XmlDocument docResponse = new XmlDocument();
            XmlNode xmlChildNode, xmlNewNode;
            string[] xPathArray;

            XmlNode nodeFormXml = docResponse.CreateElement("Entities");
            docResponse.AppendChild(nodeFormXml);
            xmlChildNode = nodeFormXml;

            if (responseXPath != null && responseXPath.StartsWith("<"))
                responseXPath = responseXPath.Substring(1, responseXPath.Length - 2);

            if (!(responseXPath == null) && responseXPath.Length > 0)
            {
                xPathArray = responseXPath.Split('.');
                foreach (string childName in xPathArray)
                {
                    xmlNewNode = docResponse.CreateElement(childName);
                    xmlChildNode.AppendChild(xmlNewNode);
                    xmlChildNode = xmlNewNode;
                }

                xmlChildNode.InnerText = responseData;
            }
            return docResponse;
        }
    }
}
