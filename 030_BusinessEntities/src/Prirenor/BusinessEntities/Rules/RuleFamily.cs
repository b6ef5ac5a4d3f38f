/*
 * Maps a row of RULEFAMILY, a named group of rules. Rules collects the Rule rows whose
 * IdRuleFamily equals this Id, and Rule.RuleFamily resolves the same link from the other side.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Rules
{
	[Table(Name = "RULEFAMILY")]
	public class RuleFamily
	{
		private int _id;

		private string _name;

		private Guid _guid;

		private MetadataState _deploymentState;

		private List<Rule> _rules;

		[Column(Name = "idRuleFamily", IsDbGenerated = true, IsPrimaryKey = true)]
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

		/// <summary>
		/// The mapping declares the name non-nullable, but the setter accepts any value, null
		/// included.
		/// </summary>
		[Column(Name = "ruleFamName", CanBeNull = false)]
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

		[Column(Name = "guidRuleFamily")]
		public Guid Guid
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

		[Column(Name = "dplyRuleFamily")]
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

		[Association(OtherKey = "IdRuleFamily")]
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
