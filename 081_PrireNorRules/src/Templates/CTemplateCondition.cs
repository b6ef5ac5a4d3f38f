using System;
using System.Collections.Generic;
using PrireNor.Defs.Templates;
using PrireNor.Rules.BooleanExpressions;
using PrireNor.Rules.BusinessPolicies;
using Prirenor.DataServices.Rules.Policies;
using Metadata = Prirenor.Metadata;
using Prirenor.BusinessEntities.Rules.Policies;

namespace PrireNor.Rules.Templates
{
	/// <summary>
	/// Manage the template conditions
	/// </summary>
	public abstract class CTemplateCondition : CPolicyItem
	{
		#region Properties

		protected TemplateConditionVO templateCondition;
		protected string xPath;
		protected CBooleanExpression booleanExpression;
		protected string mailAssigne;

		/// <summary>
		/// Gets or sets the boolean expression.
		/// </summary>
		/// <value>The boolean expression.</value>
		public CBooleanExpression BooleanExpression
		{
			get{
				return booleanExpression;
			}
			set
			{
				booleanExpression = value;
			}
		}

		/// <summary>
		/// Gets or sets the template condition.
		/// </summary>
		/// <value>The condition.</value>
		public TemplateConditionVO TemplateCondition
		{
			get {
				return templateCondition;
			}
			set {
				templateCondition = value;
			}
		}

		/// <summary>
		/// Gets or sets the mail assigne.
		/// </summary>
		/// <value>The mail assigne.</value>
		public string MailAssigne
		{
			get { return this.mailAssigne; }
			set { this.mailAssigne = value; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CTemplateCondition"/> class.
		/// </summary>
		/// <param name="templateCondition">The template condition.</param>
		/// <param name="xPath">The x path.</param>
		public CTemplateCondition (TemplateConditionVO templateCondition, string xPath)
		{
			this.templateCondition = templateCondition;
			this.xPath = xPath;

			// An empty rule guid means the condition has no send rule and always passes.
			if (templateCondition.RuleGuid.Equals (Guid.Empty)) {
				this.booleanExpression = new CTrueBooleanExpression ();
			} else {
				Metadata.Rule metadataRule = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service.GetById<Metadata.Rule> (templateCondition.RuleGuid, Metadata.LoadType.FullLoad);
				this.booleanExpression = new CBooleanExpression (CRuleManager.ConvertRuleCatalogToBooleanExpression (metadataRule));
			}

			// The context is everything before the last dot. Example: "Case.Client.Email" gives
			// "Case.Client"; a path with no dot, or one that starts with a dot, leaves the context
			// unset.
			int indexContext = this.xPath.LastIndexOf (".");

			if (indexContext > 0) {
				this.booleanExpression.XPathContext = this.xPath.Substring (0, indexContext);
			}

			// The policy item must point at the expression's value object, so this assignment has
			// to come after booleanExpression is built.
			this.policyItem = this.booleanExpression.ValueObject;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Internals the eval.
		/// </summary>
		/// <param name="vocabulary">The specify vocabulary.</param>
		/// <param name="logger">The specify logger.</param>
		protected override void internalEval (CVocabulary vocabulary, PolicyLogger logger)
		{
			if (booleanExpression.evalRule (vocabulary, logger)) {
				this.executeActions (vocabulary, logger);
			}
		}

		/// <summary>
		/// Internals the get used vocabulary.
		/// </summary>
		/// <returns></returns>
		protected override Dictionary <string, VocabularyData> internalGetUsedVocabulary ()
		{
			// A clone is returned so callers can clear values and change contexts without touching
			// the expression's own vocabulary.
			return this.booleanExpression.getUsedVocabulary ().CloneVocabulary ();
		}

		/// <summary>
		/// Executes the actions.
		/// </summary>
		/// <param name="vocabulary">The vocabulary.</param>
		protected abstract void executeActions(CVocabulary vocabulary, PolicyLogger logger);

		#endregion
	}
}
