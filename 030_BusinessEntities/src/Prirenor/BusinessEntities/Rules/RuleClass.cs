/*
 * Maps a row of the RULECLASS table: a name that may not be null, a GUID, a deployment state and a
 * list of rules. Rule.IdRuleClass, together with the Rule.RuleClass association, refers to this Id
 * from the rule side.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Rules
{
	[Table(Name = "RULECLASS")]
	public class RuleClass
	{
		public RuleClass()
		{
			throw new Exception("Please refactor this class before use it!");
		}

		private int _id;

		private string _name;

		private Guid _guid;

		private MetadataState _deploymentState;

		private List<Rule> _rules;

		[Column(Name = "idRuleClass", IsDbGenerated = true, IsPrimaryKey = true)]
		public int Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		[Column(Name = "ruleClsName", CanBeNull = false)]
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		/// <summary>
		/// Named GuidRuleClass, whereas the other entities here with a GUID column name the
		/// property Guid.
		/// </summary>
		[Column(Name = "guidRuleClass")]
		public Guid GuidRuleClass
		{
			get
			{
				return _guid;
			}
			set
			{
				_guid = value;
			}
		}

		[Column(Name = "dplyRuleClass")]
		public MetadataState DeploymentState
		{
			get
			{
				return _deploymentState;
			}
			set
			{
				_deploymentState = value;
			}
		}

		[Association(OtherKey = "RuleClass")]
		public List<Rule> Rules
		{
			// Returns the field unchanged, so the list is null until one is assigned.
			get
			{
				return _rules;
			}
			set
			{
				_rules = value;
			}
		}
	}
}
