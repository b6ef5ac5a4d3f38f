/*
 * Reads rules from the relational rules data context and maps each stored rule to the metadata
 * Rule entity. The mapping copies the rule's GUID, name and display name, and its type as an
 * integer. OverrideLoad() maps the full rule list and OverrideLoad(Guid) maps a single rule found
 * by GUID, both through GetRule.
 */
using System;
using System.Collections.Generic;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;
using PrireNor.DataServices;
using PrireNor.BusinessEntities.Rules;
using Prirenor.MD.Services.Persistence.Relational;
using Prirenor.Injection.Attributes;
using Rule = Prirenor.MD.BusinessEntities.Rules.Rule;
using Prirenor.MD.BusinessEntities;

namespace Prirenor.MD.Services.Rules
{
	[DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
	internal class RoleSource : RelationalSourceBase<Rule>, IRuleSource
	{
		protected override List<Rule> OverrideLoad()
		{
			List<PrireNor.BusinessEntities.Rules.Rule> listOldRules = DataContext.Rules.GetAllRules();
			List<Rule> listNewRules = new List<Rule>();

			// A null list from GetAllRules yields an empty list, never null.
			if (listOldRules != null)
			{
				foreach (PrireNor.BusinessEntities.Rules.Rule currentOldRule in listOldRules)
				{
					listNewRules.Add(this.GetRule(currentOldRule));
				}
			}

			return listNewRules;
		}

		protected override Rule OverrideLoad(System.Guid id)
		{
			if (id == System.Guid.Empty)
				throw new System.ArgumentException("id");

			PrireNor.BusinessEntities.Rules.Rule oldRule = DataContext.Rules.GetObjectByGuid<PrireNor.BusinessEntities.Rules.Rule>(id);
			// An unknown GUID gives null rather than an exception; only Guid.Empty throws, above.
			if (oldRule == null)
				return null;
			Rule newRule = GetRule(oldRule);

			return newRule;
		}

		protected override List<Rule> OverrideQuery(string defName, Operator oper, object value)
		{
			throw new NotImplementedException();
		}

		public override bool ExistsById(System.Guid id)
		{
			throw new NotImplementedException();
		}

		public override bool ExistsByName(string name)
		{
			throw new NotImplementedException();
		}
		
		public override bool ExistsByName(string name, Guid? parentId)
		{
			throw new System.NotImplementedException();
		}
		

		private Rule GetRule(PrireNor.BusinessEntities.Rules.Rule oldRule)
		{
			// The new Rule's Id is the stored rule's Guid, not its numeric key. The stored Type
			// enum is kept as its numeric value in RuleType, so a rule whose Type has value 3 gets
			// RuleType 3.
			Rule newRule = new Rule
			{
				Id = oldRule.Guid,
				Name = oldRule.Name,
				DisplayName = oldRule.DisplayName,
				RuleType = (int)oldRule.Type
			};

			return newRule;
		}
	}
}
