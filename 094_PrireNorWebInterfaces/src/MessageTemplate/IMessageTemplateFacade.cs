/*
 * Declares message processing by Guid for a work item, a mail assignee, a case id and a base
 * entity id.
 */
using System;
using System.Collections.Generic;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.Integration.Messaging;
using PrireNor.WFES.ProcessEngine.Entities;

namespace PrireNor.Web.Interfaces.MessageTemplate
{
    /// <summary>
    /// Message template resolution
    /// </summary>
    public interface IMessageTemplateFacade
    {
        void ProcessMessage(Guid messageBindingGuid, IXPathable apiWorkItem, string mailAssignee, int caseId, int baseEntityId);
        /// <summary>
        /// Also takes a recipient account and a list of body formatters, each of which formats a
        /// subject and body into one string.
        /// </summary>
        void ProcessMessage(Guid messageTemplateGuid, IXPathable apiWorkItem, string mailAssigne, int caseId, int baseEntityId, string toAccount, List<IBodyFormater> bodyFormaters);
    }
}
