/*
 * Letter condition whose action writes its letter template's id into the vocabulary at the xPath
 * handed over by the binding.
 */
using PrireNor.Defs.Templates;

using PrireNor.PAL;

using PrireNor.Rules.BusinessPolicies;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager;

using Prirenor.BusinessEntities.Rules.Policies;

using Prirenor.DataServices.Rules.Policies;

using Prirenor.Injection;
using PrireNor.Rules;

namespace PrireNor.Rules.Templates
{
	/// <summary>
	/// A letter condition wrapper
	/// </summary>
	public class CLetterCondition : CTemplateCondition
	{
		#region Constructors
		public CLetterCondition(LetterConditionVO letterCondition, string xPath)
            : base(letterCondition, xPath)
        {}

        /// <summary>
        /// templateCondition must be a LetterConditionVO; otherwise the as-cast yields null and the
        /// Template access throws.
        /// </summary>
        protected override void executeActions(CVocabulary vocabulary, PolicyLogger logger)
        {
            LetterConditionVO letterCondition = templateCondition as LetterConditionVO;
            vocabulary.setValue(xPath, letterCondition.Template.Id);
        }
		#endregion
	}
}
