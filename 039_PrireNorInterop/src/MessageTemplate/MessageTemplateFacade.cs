/*
 * Looks up a message template by Guid through the metadata manager and hands it, with the work
 * item and case details, to the rule evaluator, which does all the processing. The second overload
 * also passes a target account and body formatters.
 */
using PrireNor.Web.Interfaces.MessageTemplate;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.MessageTemplate;
using PrireNor.PAL;
using System;
using System.Collections.Generic;

namespace PrireNor.Interop.MessageTemplate
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class MessageTemplateFacade : IMessageTemplateFacade
    {
        private readonly IMetadataManager _metadataManager;
        private readonly IMessageTemplateRuleEvaluator _messageTemplateRuleEvaluator;

        public MessageTemplateFacade(IMetadataManager metadataManager, IMessageTemplateRuleEvaluator messageTemplateRuleEvaluator)
        {
            _metadataManager = metadataManager;
            _messageTemplateRuleEvaluator = messageTemplateRuleEvaluator;
        }

        /// <summary>
        /// The template is fully loaded again on every call, since nothing is cached here. Whatever
        /// GetById returns, including for an unknown Guid, goes to the evaluator unchecked.
        /// </summary>
        public void ProcessMessage(Guid messageTemplateGuid, IXPathable apiWorkItem, string mailAssigne, int caseId, int baseEntityId)
        {
            // get the message template metadata            
            Prirenor.Metadata.MessageTemplate.MessageTemplate messageTemplate = null;
            messageTemplate = _metadataManager.GetById<Prirenor.Metadata.MessageTemplate.MessageTemplate>(messageTemplateGuid, LoadType.FullLoad);
            _messageTemplateRuleEvaluator.ProcessMessage(messageTemplate, apiWorkItem, mailAssigne, caseId, baseEntityId);
        }

        /// <summary>
        /// Uses the same lookup as the shorter overload, then passes toAccount and the formatter
        /// list through to the extended evaluator call.
        /// </summary>
        public void ProcessMessage(Guid messageTemplateGuid, IXPathable apiWorkItem, string mailAssigne, int caseId, int baseEntityId, string toAccount, List<Web.Interfaces.Integration.Messaging.IBodyFormater> bodyFormaters)
        {
            // get the message template metadata            
            Prirenor.Metadata.MessageTemplate.MessageTemplate messageTemplate = null;
            messageTemplate = _metadataManager.GetById<Prirenor.Metadata.MessageTemplate.MessageTemplate>(messageTemplateGuid, LoadType.FullLoad);
            _messageTemplateRuleEvaluator.ProcessMessage(messageTemplate, apiWorkItem, mailAssigne, caseId, baseEntityId, toAccount, bodyFormaters);
        }
    }
}
