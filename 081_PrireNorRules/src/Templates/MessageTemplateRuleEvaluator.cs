/*
 * Evaluates a MessageTemplate against a work item by converting it into the legacy binding records
 * and running the rule engine over them. Every ProcessMessage variant funnels into
 * ProcessMessageTemplate. That method builds a CMessageTemplateBinding, collects its used
 * vocabulary into a CVocabulary carrying case id, recipient and body formatters, clears condition
 * vocabulary contexts that belong to a different entity, then evaluates the binding.
 * GetTemplateBody builds the same binding but skips evaluation, resolving one mail body's RTF
 * against the work item instead. All state lives in locals of each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Injection.Attributes;
using PrireNor.Defs.BusinessRules;
using PrireNor.Defs.Templates;
using PrireNor.EntityManager;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using PrireNor.Rules.Templates.Utils;
using PrireNor.UI.Util;
using PrireNor.Web.Interfaces.Integration.Messaging;
using PrireNor.Web.Interfaces.MessageTemplate;
using Prirenor.Metadata.MessageTemplate;
using Prirenor.Injection;
using Prirenor.Metadata.Interfaces;
using PrireNor.Rules.BusinessPolicies;

namespace PrireNor.Rules.Templates
{
	[DefaultInterfaceImplementation (LifetimeScope = LifetimeScopeType.Transient)]
	internal class MessageTemplateRuleEvaluator : IMessageTemplateRuleEvaluator
	{
		/// <summary>
		/// This overload passes null account and formatters, so neither "To" nor "BodyFormaters" is
		/// added to the vocabulary parameters.
		/// </summary>
		public void ProcessMessage(MessageTemplate message, IXPathable apiWorkItem, string mailAssigne, int caseId, int baseEntityId)
		{
			ProcessMessageTemplate(message, apiWorkItem, mailAssigne, caseId, baseEntityId, null, null);
		}
		public void ProcessMessage(MessageTemplate message, IXPathable apiWorkItem, string mailAssigne, int caseId, int baseEntityId, string toAccount, List<IBodyFormater> bodyFormaters)
		{
			ProcessMessageTemplate(message, apiWorkItem, mailAssigne, caseId, baseEntityId, toAccount, bodyFormaters);
		}

		/// <summary>
		/// isFromRule copies mailAssigne onto every condition's MailAssigne; the other overloads
		/// hand it only to the binding as CurrentAssigneeEMail.
		/// </summary>
		public void ProcessMessageFromRule(MessageTemplate message, IXPathable apiWorkItem, string mailAssigne, int caseId, int baseEntityId)
		{
			ProcessMessageTemplate(message, apiWorkItem, mailAssigne, caseId, baseEntityId, null, null, true);
		}

		/// <summary>
		/// Conditions are built one per mail in the order of message.Mails, so templateIndex 0
		/// selects the first mail's body. No assignee e-mail is passed in this path.
		/// </summary>
		public string GetTemplateBody(MessageTemplate message, IXPathable apiWorkItem, int caseId, int baseEntityId, string context, int templateIndex)
		{
			var util = new MessageTemplateUtils();
			CMessageTemplateBinding messageTemplateBinding = GetMessagetemplateBinding(message, apiWorkItem, null, baseEntityId);

			// An index equal to or above the condition count throws ArgumentException before any
			// body is resolved.
			if (templateIndex >= messageTemplateBinding.TemplateConditions.Count)
			{
				throw new ArgumentException("Invalid template index");
			}

			var messageTemplateConditionVO = messageTemplateBinding.TemplateConditions[templateIndex].TemplateCondition as MessageTemplateConditionVO;
			return util.ResolveXPathRTF(messageTemplateConditionVO.Template.RTFCode, message.Grids, message.Id.Value, apiWorkItem, context, null, true, true).TextResult;
		}

		/// <summary>
		/// Processing the template
		/// </summary>
		/// <param name="message">The message template</param>
		/// <param name="apiWorkItem">The work item scope</param>
		/// <returns></returns>
		private void ProcessMessageTemplate(MessageTemplate message, IXPathable apiWorkItem, string mailAssigne, int caseId, int baseEntityId, String toAccount, List<IBodyFormater> bodyFormaters, bool isFromRule = false)
		{
			//Getting the template
			CMessageTemplateBinding messageTemplateBinding = GetMessagetemplateBinding(message, apiWorkItem, mailAssigne, baseEntityId);

			//Getting the vocabulary to add to the expression vocabulary

			Dictionary<string, VocabularyData> templatesVocabularies = messageTemplateBinding.getUsedVocabulary();

			// The work item serves as both scopes, and the parameters start empty.
			var vocabulary = new CVocabulary(apiWorkItem, apiWorkItem, templatesVocabularies, new Hashtable());

			// CTemplateBinding.eval reads "idCase" back to label its PolicyLogger; the other
			// parameters are added only when supplied.
			vocabulary.Parameters.Add("idCase", caseId);
			if (toAccount != null)
			{
				vocabulary.Parameters.Add("To", toAccount);
			}

			if (bodyFormaters != null)
			{
				vocabulary.Parameters.Add("BodyFormaters", bodyFormaters);
			}

			
			// The cast holds because the CMessageTemplateBinding constructor adds only
			// CMessageTemplateCondition instances.
			foreach (CMessageTemplateCondition condition in messageTemplateBinding.TemplateConditions)
			{
				var usedVocabulary = condition.BooleanExpression.UsedVocabulary;
				
				if (isFromRule)
					condition.MailAssigne = mailAssigne;

				// Only the first used-vocabulary entry of each condition is checked.
				if (usedVocabulary != null && usedVocabulary.Count > 0)
				{
					var vocabularyData = usedVocabulary.Values.FirstOrDefault();

					// When the condition has no context entity, idContextEntity stays 0, so any
					// existing context with a nonzero entity id is cleared. For example, condition
					// entity 12 against a context for entity 7 also sets the context to null.
					int idContextEntity = 0;
					if (!condition.BooleanExpression.ValueObject.IdContextEntity.IsNullOrEmpty())
						idContextEntity = CEntityManager.GetEntityIdFromGuid(condition.BooleanExpression.ValueObject.IdContextEntity.Value);

					if (vocabularyData.VocabularyContext != null && vocabularyData.VocabularyContext.IdContextEntity != idContextEntity)
						vocabularyData.VocabularyContext = null;
				}
			}
			// Begin evaluation of the templates
			messageTemplateBinding.eval(vocabulary);
		}

		/// <summary>
		/// Getting the message
		/// </summary>
		/// <param name="messageTemplate"></param>
		/// <param name="scope"></param>
		/// <returns></returns>
		private CMessageTemplateBinding GetMessagetemplateBinding(MessageTemplate messageTemplate, IXPathable scope, string currentAssigneeEmail, int baseEntityId)
		{
			// The binding constructor does the To-path resolution and condition building on the
			// converted record.
			var metadataMessageTemplateBinding = ConvertBusinessObjects(messageTemplate);
			return new CMessageTemplateBinding(metadataMessageTemplateBinding, baseEntityId, scope, currentAssigneeEmail);
		}

		/// <summary>
		/// Convert the new Objects to Legacy Object
		/// </summary>
		/// <param name="messageTemplate">message template object</param>
		/// <returns>Message template binding object</returns>

		private MessageTemplateBindingVO ConvertBusinessObjects(MessageTemplate messageTemplate)
		{
			var messageTemplateBindingVO = new MessageTemplateBindingVO
			{
				XPath = messageTemplate.To,
				GUID = messageTemplate.Id.ToString(),
				From = messageTemplate.From,
				CC = messageTemplate.Cc,
				BCC = messageTemplate.Bcc,
				CopyToCurrentAssignee = messageTemplate.CopyCurrentAsignee,
				GridsData = messageTemplate.Grids,
				MultipleMessages = messageTemplate.MultipleMessages
			};


			// IdFactEntity is set only for a non-empty ToContextEntity; a positive id is what
			// makes the binding constructor resolve the To path.
			if (messageTemplate.ToContextEntity.HasValue && messageTemplate.ToContextEntity.Value != Guid.Empty)
			{
				messageTemplateBindingVO.IdFactEntity = CEntityManager.GetEntityIdFromGuid(messageTemplate.ToContextEntity.Value);
				messageTemplateBindingVO.FactMode = true;
			}

			// Each mail becomes one condition record carrying its subject, culture, RTF body and
			// context entity.
			foreach (MailMessageTemplate mail in messageTemplate.Mails)
			{
				var messageTemplateConditionVO = new MessageTemplateConditionVO
				{
					Template = new MessageTemplateVO()
				};

				// The template-level context entity takes priority; the mail's own entity is used
				// only when the template-level one resolves to 0. For example, template null and
				// mail entity 5 gives 5.
				int idContextEntity = GetEntityIdFromGuid(messageTemplate.GuidContextEntity);

				if (idContextEntity == 0)
					idContextEntity = GetEntityIdFromGuid(mail.ContextEntity);

				messageTemplateConditionVO.Template.IdContextEntity = idContextEntity;
				messageTemplateConditionVO.Template.TemplateSubject = mail.Subject;
				messageTemplateConditionVO.Template.Culture = mail.Culture;
				messageTemplateConditionVO.Template.RTFCode = mail.Body;


				// Send condition only makes sense when the uniquemessage option is not enabled.
				if (mail.SendCondition.HasValue && mail.SendCondition.Value != Guid.Empty && messageTemplate.MultipleMessages)
				{
					// Without this assignment, CTemplateCondition gets an empty rule guid and
					// substitutes a true expression, so that mail's actions run whenever the
					// binding is evaluated.
					messageTemplateConditionVO.RuleGuid = mail.SendCondition.Value;
				}

				messageTemplateBindingVO.Conditions.Add(messageTemplateConditionVO);
			}

			return messageTemplateBindingVO;
		}

		/// <summary>
		/// Null and Guid.Empty both map to 0 without a lookup, and 0 is the "none" value the
		/// fallback above relies on.
		/// </summary>
		private int GetEntityIdFromGuid(Guid? guidEntity)
		{
			if (!guidEntity.HasValue || guidEntity == Guid.Empty)
				return 0;

			return CEntityManager.GetEntityIdFromGuid(guidEntity.Value);
		}
	}
}
