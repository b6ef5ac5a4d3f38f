/*
 * Maps a row of the BIZRULE table describing one business rule: its name, formula text, type,
 * optional return data type, category and deployment state, plus nullable keys to a rule family,
 * context entity, rule class, context workflow class, workflow and parent version. Each of those
 * keys except IdRuleParentVersion has a matching association property that LINQ to SQL fills from
 * the related record. Parameters holds the rule's RuleParameter rows. Unlike Policy.Versions,
 * nothing here creates a collection on demand, so every property is plain storage.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using Prirenor.BusinessEntities.Entities;
using Prirenor.BusinessEntities.Processes;

namespace Prirenor.BusinessEntities.Rules
{
	[Table(Name = "BIZRULE")]
	public class Rule
	{
		private int _idRule;

		private string _name;

		private string _displayName;

		private string _description;

		private string _formula;

		private int? _idRuleFamily;

		private Guid _guid;

		private RuleType _type;

		private RuleDataType? _returnType;

		private int? _idContextEntity;

		private DateTime? _timestamp;

		private string _version;

		private int? _idRuleClass;

		private int? _idRuleParentVersion;

		private RuleCategory? _ruleCategory;

		private MetadataState _deploymentState;

		private int? _idContextWorkflowClass;

		private int? _idWorkflow;

		private bool? _isGlobal;

		private bool? _isReusableBooleanExpression;

		private RuleFamily _ruleFamily;

		private Entity _contextEntity;

		private RuleClass _ruleClass;

		private WorkflowClass _contextWorkflowClass;

		private Workflow _workflow;

		private List<RuleParameter> _parameters;

		/// <summary>
		/// The key property is named IdRule, whereas every other entity in this namespace uses Id;
		/// the database generates it on insert.
		/// </summary>
		[Column(Name = "idRule", IsDbGenerated = true, IsPrimaryKey = true)]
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

		[Column(Name = "ruleDisplayName")]
		public string DisplayName
		{
			get
			{
				return _displayName;
			}
			set
			{
				_displayName = value;
			}
		}

		[Column(Name = "ruleDescription")]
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
		/// Free text; nothing in this class parses or validates the formula.
		/// </summary>
		[Column(Name = "ruleFormula")]
		public string Formula
		{
			get
			{
				return _formula;
			}
			set
			{
				_formula = value;
			}
		}

		[Column(Name = "idRuleFamily")]
		public int? IdRuleFamily
		{
			get
			{
				return _idRuleFamily;
			}
			set
			{
				_idRuleFamily = value;
			}
		}

		[Column(Name = "guidRule")]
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

		/// <summary>
		/// A non-nullable enum, so a rule whose type was never set reads as RuleType's zero value.
		/// </summary>
		[Column(Name = "idRuleType")]
		public RuleType Type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}

		/// <summary>
		/// Nullable, so a rule may declare no return type at all.
		/// </summary>
		[Column(Name = "idRuleReturnType")]
		public RuleDataType? ReturnType
		{
			get
			{
				return _returnType;
			}
			set
			{
				_returnType = value;
			}
		}

		[Column(Name = "idContextEnt")]
		public int? IdContextEntity
		{
			get
			{
				return _idContextEntity;
			}
			set
			{
				_idContextEntity = value;
			}
		}

		[Column(Name = "ruleTimestamp")]
		public DateTime? Timestamp
		{
			get
			{
				return _timestamp;
			}
			set
			{
				_timestamp = value;
			}
		}

		/// <summary>
		/// Kept as a string while PolicyVersion.Version is an int, so ordering these values as
		/// strings puts "10" before "9".
		/// </summary>
		[Column(Name = "ruleVersion")]
		public string Version
		{
			get
			{
				return _version;
			}
			set
			{
				_version = value;
			}
		}

		[Column(Name = "idRuleClass")]
		public int? IdRuleClass
		{
			get
			{
				return _idRuleClass;
			}
			set
			{
				_idRuleClass = value;
			}
		}

		/// <summary>
		/// Holds the key of another rule version, but no association is declared for it, so the
		/// parent rule has to be looked up by this key separately.
		/// </summary>
		[Column(Name = "idRuleParentVersion")]
		public int? IdRuleParentVersion
		{
			get
			{
				return _idRuleParentVersion;
			}
			set
			{
				_idRuleParentVersion = value;
			}
		}

		/// <summary>
		/// Although named like a key, the property is typed as the nullable RuleCategory enum, so
		/// callers get the enum value directly.
		/// </summary>
		[Column(Name = "idRuleCategory")]
		public RuleCategory? IdRuleCategory
		{
			get
			{
				return _ruleCategory;
			}
			set
			{
				_ruleCategory = value;
			}
		}

		[Column(Name = "dplyRule")]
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

		[Column(Name = "idContextWfClass")]
		public int? IdContextWorkflowClass
		{
			get
			{
				return _idContextWorkflowClass;
			}
			set
			{
				_idContextWorkflowClass = value;
			}
		}

		[Column(Name = "idWorkflow")]
		public int? IdWorkflow
		{
			get
			{
				return _idWorkflow;
			}
			set
			{
				_idWorkflow = value;
			}
		}

		/// <summary>
		/// A nullable bool has three states (null, true and false), so a check such as IsGlobal ==
		/// true treats null the same as false.
		/// </summary>
		[Column(Name = "ruleGlobal")]
		public bool? IsGlobal
		{
			get
			{
				return _isGlobal;
			}
			set
			{
				_isGlobal = value;
			}
		}

		[Column(Name = "reuseBooleanExpression")]
		public bool? IsReusableBooleanExpression
		{
			get
			{
				return _isReusableBooleanExpression;
			}
			set
			{
				_isReusableBooleanExpression = value;
			}
		}

		[Association(ThisKey = "IdRuleFamily", OtherKey = "Id")]
		public RuleFamily RuleFamily
		{
			get
			{
				return _ruleFamily;
			}
			set
			{
				_ruleFamily = value;
			}
		}

		[Association(ThisKey = "IdContextEntity", OtherKey = "Id")]
		public Entity ContextEntity
		{
			get
			{
				return _contextEntity;
			}
			set
			{
				_contextEntity = value;
			}
		}

		[Association(ThisKey = "IdRuleClass", OtherKey = "Id")]
		public RuleClass RuleClass
		{
			get
			{
				return _ruleClass;
			}
			set
			{
				_ruleClass = value;
			}
		}

		[Association(ThisKey = "IdContextWorkflowClass", OtherKey = "Id")]
		public WorkflowClass ContextWorkflowClass
		{
			get
			{
				return _contextWorkflowClass;
			}
			set
			{
				_contextWorkflowClass = value;
			}
		}

		[Association(ThisKey = "IdWorkflow", OtherKey = "Id")]
		public Workflow Workflow
		{
			get
			{
				return _workflow;
			}
			set
			{
				_workflow = value;
			}
		}

		/// <summary>
		/// The getter returns the field as it is, so the list stays null until one is assigned,
		/// unlike Policy.Versions.
		/// </summary>
		[Association(OtherKey = "IdRule")]
		public List<RuleParameter> Parameters
		{
			get
			{
				return _parameters;
			}
			set
			{
				_parameters = value;
			}
		}
	}
}
