/*
 * Maps one BIZRULE row through LINQ to SQL attributes. The rule's name, formula, type, return
 * type, category, version and flags are columns, and most links are kept twice, as a nullable id
 * column and as an Association property keyed on it. The alias makes Entity mean the Entities
 * type. Parameters is joined through RuleParameter.IdRule and, unlike Policy.Versions, is not
 * created on read, so it is null until assigned or loaded.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using PrireNor.BusinessEntities.Entities;
using PrireNor.BusinessEntities.Processes;
using Entity = Prirenor.BusinessEntities.Entities.Entity;

namespace PrireNor.BusinessEntities.Rules
{
    [Table(Name="BIZRULE")]
    public class Rule
    {
        private Int32 _idRule;
        private String _name;
        private String _displayName;
        private String _description;
        private String _formula;
        private Nullable<Int32> _idRuleFamily;
        private Guid _guid;
        private RuleType _type;
        private Nullable<RuleDataType> _returnType;
        private Nullable<Int32> _idContextEntity;
        private Nullable<DateTime> _timestamp;
        private String _version;
        private Nullable<Int32> _idRuleClass;
        private Nullable<Int32> _idRuleParentVersion;
        private Nullable<RuleCategory> _ruleCategory;
        private MetadataDeploymentState _deploymentState;
        private Nullable<Int32> _idContextWorkflowClass;
        private Nullable<Int32> _idWorkflow;
        private Nullable<Boolean> _isGlobal;
        private Nullable<Boolean> _isReusableBooleanExpression;
        private RuleFamily _ruleFamily;
        private Entity _contextEntity;
        private RuleClass _ruleClass;
        private WorkflowClass _contextWorkflowClass;
        private Workflow _workflow;
        private List<RuleParameter> _parameters;

        public Rule()
        {
        }

        /// <summary>
        /// The key property is IdRule, not Id as on the other classes; the database generates it on
        /// insert.
        /// </summary>
        [Column(Name = "idRule", IsPrimaryKey = true, IsDbGenerated = true)]
        public Int32 IdRule
        {
            get { return this._idRule; }
            set { this._idRule = value; }
        }

        [Column(Name = "ruleName", CanBeNull = false)]
        public String Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        [Column(Name = "ruleDisplayName")]
        public String DisplayName
        {
            get { return this._displayName; }
            set { this._displayName = value; }
        }

        [Column(Name = "ruleDescription")]
        public String Description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        /// <summary>
        /// Held as plain text; this class does not parse or check it.
        /// </summary>
        [Column(Name = "ruleFormula")]
        public String Formula
        {
            get { return this._formula; }
            set { this._formula = value; }
        }

        [Column(Name = "idRuleFamily")]
        public Nullable<Int32> IdRuleFamily
        {
            get { return this._idRuleFamily; }
            set { this._idRuleFamily = value; }
        }

        [Column(Name = "guidRule")]
        public Guid Guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        /// <summary>
        /// Type is not nullable; ReturnType below is, so a rule may have no return type recorded.
        /// </summary>
        [Column(Name = "idRuleType")]
        public RuleType Type
        {
            get { return this._type; }
            set { this._type = value; }
        }

        [Column(Name = "idRuleReturnType")]
        public Nullable<RuleDataType> ReturnType
        {
            get { return this._returnType; }
            set { this._returnType = value; }
        }

        [Column(Name = "idContextEnt")]
        public Nullable<Int32> IdContextEntity
        {
            get { return this._idContextEntity; }
            set { this._idContextEntity = value; }
        }

        /// <summary>
        /// Nothing in this class sets Timestamp; it is null unless assigned or loaded.
        /// </summary>
        [Column(Name = "ruleTimestamp")]
        public Nullable<DateTime> Timestamp
        {
            get { return this._timestamp; }
            set { this._timestamp = value; }
        }

        /// <summary>
        /// Stored as text, unlike the integer PolicyVersion.Version.
        /// </summary>
        [Column(Name = "ruleVersion")]
        public String Version
        {
            get { return this._version; }
            set { this._version = value; }
        }

        [Column(Name = "idRuleClass")]
        public Nullable<Int32> IdRuleClass
        {
            get { return this._idRuleClass; }
            set { this._idRuleClass = value; }
        }

        /// <summary>
        /// Has no association property here; it is only an id.
        /// </summary>
        [Column(Name = "idRuleParentVersion")]
        public Nullable<Int32> IdRuleParentVersion
        {
            get { return this._idRuleParentVersion; }
            set { this._idRuleParentVersion = value; }
        }

        /// <summary>
        /// Despite the Id prefix, this holds a nullable RuleCategory value, not an integer id.
        /// </summary>
        [Column(Name = "idRuleCategory")]
        public Nullable<RuleCategory> IdRuleCategory
        {
            get { return this._ruleCategory; }
            set { this._ruleCategory = value; }
        }

        [Column(Name = "dplyRule")]
        public MetadataDeploymentState DeploymentState
        {
            get { return this._deploymentState; }
            set { this._deploymentState = value; }
        }

        [Column(Name = "idContextWfClass")]
        public Nullable<Int32> IdContextWorkflowClass
        {
            get { return this._idContextWorkflowClass; }
            set { this._idContextWorkflowClass = value; }
        }

        [Column(Name = "idWorkflow")]
        public Nullable<Int32> IdWorkflow
        {
            get { return this._idWorkflow; }
            set { this._idWorkflow = value; }
        }

        /// <summary>
        /// IsGlobal and IsReusableBooleanExpression have three states, null, true or false, so a
        /// test such as IsGlobal == true treats null as false.
        /// </summary>
        [Column(Name = "ruleGlobal")]
        public Nullable<Boolean> IsGlobal
        {
            get { return this._isGlobal; }
            set { this._isGlobal = value; }
        }

        [Column(Name = "reuseBooleanExpression")]
        public Nullable<Boolean> IsReusableBooleanExpression
        {
            get { return this._isReusableBooleanExpression; }
            set { this._isReusableBooleanExpression = value; }
        }

        /// <summary>
        /// Joins IdRuleFamily to RuleFamily.Id; RuleFamily.Rules is the reverse side of the same
        /// link.
        /// </summary>
        [Association(ThisKey="IdRuleFamily", OtherKey="Id")]
        public RuleFamily RuleFamily
        {
            get { return this._ruleFamily; }
            set { this._ruleFamily = value; }
        }

        /// <summary>
        /// Entity resolves through the alias above; the link is null when IdContextEntity is null.
        /// </summary>
        [Association(ThisKey="IdContextEntity", OtherKey="Id")]
        public Entity ContextEntity
        {
            get { return this._contextEntity; }
            set { this._contextEntity = value; }
        }

        [Association(ThisKey = "IdRuleClass", OtherKey = "Id")]
        public RuleClass RuleClass
        {
            get { return this._ruleClass; }
            set { this._ruleClass = value; }
        }

        [Association(ThisKey="IdContextWorkflowClass", OtherKey="Id")]
        public WorkflowClass ContextWorkflowClass
        {
            get { return this._contextWorkflowClass; }
            set { this._contextWorkflowClass = value; }
        }

        [Association(ThisKey="IdWorkflow", OtherKey="Id")]
        public Workflow Workflow
        {
            get { return this._workflow; }
            set { this._workflow = value; }
        }

        /// <summary>
        /// Holds the rows whose RuleParameter.IdRule equals this rule's primary key; the getter
        /// creates no list.
        /// </summary>
        [Association(OtherKey="IdRule")]
        public List<RuleParameter> Parameters
        {
            get { return this._parameters; }
            set { this._parameters = value; }
        }
    }
}
