/*
 * Maps a row of RULEPARAM, one parameter of a rule: name, description, data type, ordinal
 * position, GUID and deployment state. IdRule ties each row to its owning rule through the Rule
 * association, and Rule.Parameters lists these rows by the same IdRule column.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Rules
{
	[Table(Name = "RULEPARAM")]
	public class RuleParameter
	{
		private int _id;

		private int _idRule;

		private string _name;

		private string _description;

		private RuleDataType _parameterType;

		private Guid _guid;

		private MetadataState _deploymentState;

		private int _ordinal;

		private Rule _rule;

		[Column(Name = "idRuleParam", IsDbGenerated = true, IsPrimaryKey = true)]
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

		[Column(Name = "rpName", CanBeNull = false)]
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

		[Column(Name = "rpDescription")]
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
			}
		}

		/// <summary>
		/// Uses the same RuleDataType enum as Rule.ReturnType but is not nullable here, so every
		/// parameter has a type, defaulting to the enum's zero value.
		/// </summary>
		[Column(Name = "idParamType")]
		public RuleDataType ParameterType
		{
			get
			{
				return _parameterType;
			}
			set
			{
				_parameterType = value;
			}
		}

		[Column(Name = "guidRuleParam")]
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

		[Column(Name = "dplyRuleParam")]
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

		/// <summary>
		/// Gives the parameter's position; nothing here keeps ordinals unique or contiguous, so a
		/// caller that needs argument order has to sort by this value.
		/// </summary>
		[Column(Name = "rpOrdinal")]
		public int Ordinal
		{
			get
			{
				return _ordinal;
			}
			set
			{
				_ordinal = value;
			}
		}

		[Association(ThisKey = "IdRule", OtherKey = "Id")]
		public Rule Rule
		{
			get
			{
				return _rule;
			}
			set
			{
				_rule = value;
			}
		}
	}
}
