/*
 * Maps a row of RULELOG, recording a rule's id, name and version together with a date. No
 * association to Rule is declared, so the name and version are held in this row's own columns
 * rather than read through the rule.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Rules
{
	[Table(Name = "RULELOG")]
	public class RuleLog
	{
		private int _id;

		private int _idRule;

		private string _ruleName;

		private string _ruleVersion;

		private DateTime _date;

		[Column(Name = "idRuleLog", IsDbGenerated = true, IsPrimaryKey = true)]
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

		[Column(Name = "idRule")]
		public int IdRule
		{
			get
			{
				return _idRule;
			}
			set
			{
				_idRule = value;
			}
		}

		[Column(Name = "ruleName", CanBeNull = false)]
		public string RuleName
		{
			get
			{
				return _ruleName;
			}
			set
			{
				_ruleName = value;
			}
		}

		/// <summary>
		/// A string, matching Rule.Version, and declared non-nullable in the mapping.
		/// </summary>
		[Column(Name = "ruleVersion", CanBeNull = false)]
		public string RuleVersion
		{
			get
			{
				return _ruleVersion;
			}
			set
			{
				_ruleVersion = value;
			}
		}

		/// <summary>
		/// Non-nullable, so an unassigned date reads as DateTime.MinValue.
		/// </summary>
		[Column(Name = "ruleDate")]
		public DateTime Date
		{
			get
			{
				return _date;
			}
			set
			{
				_date = value;
			}
		}
	}
}
