using Prirenor.Metadata.MessageTemplate;
using System.Collections.Generic;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.Integration.Messaging;

namespace PrireNor.Web.Interfaces.MessageTemplate
{
    /// <summary>
    /// The message template rule evaluator. 
    /// </summary>
    public interface IMessageTemplateRuleEvaluator
    {
        /// <summary>
        /// Processes the message template.
        /// </summary>
        /// <param name="message">The message template.</param>
        /// <param name="apiWorkItem">The work item context.</param>
        /// <param name="mailAssigne">The assignee of the template.</param>
        /// <param name="caseId">The case identifier.</param>
        /// <param name="baseEntityId">The entity identifier.</param>
        void ProcessMessage(Prirenor.Metadata.MessageTemplate.MessageTemplate message, IXPathable apiWorkItem, string mailAssigne, int caseId, int baseEntityId);
        
        /// <summary>
        /// Processes the message template.
        /// </summary>
        /// <param name="message">The message template.</param>
        /// <param name="apiWorkItem">The work item context.</param>
        /// <param name="mailAssigne">The assignee of the template.</param>
        /// <param name="caseId">The case identifier.</param>
        /// <param name="baseEntityId">The entity identifier.</param>
        /// <param name="toAccount">To account.</param>
        /// <param name="bodyFormaters">The body formaters.</param>
        void ProcessMessage(Prirenor.Metadata.MessageTemplate.MessageTemplate message, IXPathable apiWorkItem, string mailAssigne, int caseId, int baseEntityId, string toAccount, List<IBodyFormater> bodyFormaters);

        /// <summary>
        /// Processes the message template sent from a rule (081's MessageTemplateRuleEvaluator).
        /// </summary>
        void ProcessMessageFromRule(Prirenor.Metadata.MessageTemplate.MessageTemplate message, IXPathable apiWorkItem, string mailAssigne, int caseId, int baseEntityId);

        /// <summary>
        /// The body of one of the template's conditions (0-based templateIndex), resolved in the given
        /// context (081's MessageTemplateRuleEvaluator; 017's CMailer calls it without context and index).
        /// </summary>
        string GetTemplateBody(Prirenor.Metadata.MessageTemplate.MessageTemplate message, IXPathable apiWorkItem, int caseId, int baseEntityId, string context = "", int templateIndex = 0);
    }
}
