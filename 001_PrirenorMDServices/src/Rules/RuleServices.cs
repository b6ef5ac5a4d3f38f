/*
 * Reads business rules straight from the BIZRULE table with SQL and turns each row into a Rule.
 * GetGlobalRules and GetRulesByApplication differ only in the query text they hand to GetRules.
 * GetRules opens a data provider from the database factory, runs the query and passes every row to
 * BuildRule. Both queries must return the same eight column names, because BuildRule reads them by
 * name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Rules;
using Prirenor.MD.Catalog;
using Prirenor.UtilCommon;
using PrireNor.DataServices;
using Vision.DA;
using Rule = Prirenor.MD.BusinessEntities.Rules.Rule;

namespace Prirenor.MD.Services.Rules
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class RuleServices : ServiceBase<Rule>, IRuleServices
    {
        #region Constructors
        public RuleServices(ICatalogServices catalogServices) : base(catalogServices) { }
        #endregion

        #region IRuleServices
        /// <summary>
        /// Global rules are those with no workflow, no context entity and idRule of at least 10000.
        /// guidApplication is selected as NULL so that BuildRule leaves ParentId null.
        /// </summary>
        public List<Rule> GetGlobalRules()
        {
			// Get global rules
	        string query = @"SELECT ruleFamName, idRule, guidRule, ruleName, ruleDisplayName, NULL as guidApplication, idRuleReturnType, idRuleType " +
						" FROM BIZRULE LEFT JOIN RULEFAMILY ON BIZRULE.idRuleFamily = RULEFAMILY.idRuleFamily WHERE idWorkflow is null and idRule >= 10000 and idContextEnt is null ";

            var rules = GetRules(query);

			return rules;
        }

        /// <summary>
        /// An application's rules are those whose context entity is the application's idEntityPV.
        /// The GUID is formatted into the SQL text, and each row's guidApplication becomes the
        /// Rule's ParentId.
        /// </summary>
        public List<Rule> GetRulesByApplication(Guid idApplication)
        {
			// Get rules of an application
			string query = string.Format(@"SELECT ruleFamName, idRule, guidRule, ruleName, ruleDisplayName, guidApplication, idRuleReturnType, idRuleType" + 
						" FROM BIZRULE BR INNER JOIN APPLICATION AP ON BR.idContextEnt = AP.idEntityPV LEFT JOIN RULEFAMILY ON BR.idRuleFamily = RULEFAMILY.idRuleFamily" + 
						" WHERE idWorkflow is null and AP.GUIDApplication = '{0}'", idApplication.ToString());

			var rules = GetRules(query);

			return rules;
        }

		/// <summary>
		/// Gets the rules.
		/// </summary>
		/// <param name="query">The query.</param>
		private List<Rule> GetRules(string query)
		{
			var result = new List<Rule>();

			using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
			{
				// Only the first table of the returned set is read; an empty result gives an empty
				// list.
				DataTable rulesData = provider.RunQuery(query, "BIZRULE").Tables[0];

				if (rulesData != null && rulesData.Rows.Count > 0)
				{
					Rule rule;
					foreach (DataRow drRule in rulesData.Rows)
					{
						rule = BuildRule(drRule);
						result.Add(rule);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Builds the rule.
		/// </summary>
		/// <param name="drRule">The rule data row.</param>
		/// <returns>
		/// The rule
		/// </returns>
		private Rule BuildRule(DataRow drRule)
		{
			string family = null;
			if (!UtilCommons.IsNull(drRule["ruleFamName"]))
				family = Convert.ToString(drRule["ruleFamName"]);

			// guidRule is not checked for null, so a value that does not parse as a GUID makes new
			// Guid throw FormatException.
			Guid guidRule = new Guid(Convert.ToString(drRule["guidRule"]));
			string ruleName = Convert.ToString(drRule["ruleName"]);
			string ruleDisplayName = Convert.ToString(drRule["ruleDisplayName"]);

			Guid? idApplication = null;
			if (!UtilCommons.IsNull(drRule["guidApplication"]))
				idApplication = new Guid(Convert.ToString(drRule["guidApplication"]));

			// Family name, application GUID and return type are the optional columns; a null there
			// becomes null on the Rule.
			int? idRuleReturnType = null;
			if (!UtilCommons.IsNull(drRule["idRuleReturnType"]))
				idRuleReturnType = Convert.ToInt32(drRule["idRuleReturnType"]);
				
			// idRuleType is required: Convert.ToInt32 throws on a DBNull value.
			int idRuleType = Convert.ToInt32(drRule["idRuleType"]);

			Rule rule = new Rule(guidRule, ruleName, ruleDisplayName)
				{
					ParentId = idApplication,
					FamilyName = family,
					ReturnType = idRuleReturnType,
					RuleType = idRuleType
				};

			return rule;
		}

        #endregion
    }
}
