using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using PrireNor.BusinessEntities.Rules;

namespace PrireNor.BusinessEntities.Processes.Performers
{
    /// <summary>
    /// Represents a rule of an assignee and the logic operator applied between 2 or more assignees.
    /// </summary>
    [Table(Name = "ASSIGNEERULE")]
    public class AssigneeRule
    {
        private int _id;
        /// <summary>
        /// Both ids are non-nullable, so an unset value is stored as zero and not as null.
        /// </summary>
        private int _idUserProperty;
        private int _idAssigneeOperation;
        /// <summary>
        /// The enum is stored in the idRuleOperator column, so renumbering RuleOperator changes the
        /// meaning of rows already saved.
        /// </summary>
        private RuleOperator _operator;
        private string _expression;
        /// <summary>
        /// A null means the property is not compared against a stored key value.
        /// </summary>
        private int? _idUserPropertyKeyValue;
        private int? _idRule;
        /// <summary>
        /// Unlike most of these records, the Guid is not generated on construction. A caller must
        /// set it, or the row is saved with an all-zero Guid.
        /// </summary>
        private Guid _guid;
        /// <summary>
        /// This is stored by its numeric value, so the enum's numbering must match the values the
        /// database holds.
        /// </summary>
        private MetadataDeploymentState _deploymentState;

        /// <summary>
        /// The data context loads this through IdRule. It stays null when IdRule is null or when
        /// the association is not loaded.
        /// </summary>
        private Rule _rule;

        public AssigneeRule() {}
        
        /// <summary>
        /// Gets or sets the unique id
        /// </summary>
        [Column(Name = "idAssigneeRule", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the id of the user property
        /// </summary>
        [Column(Name = "idUserProperty")]
        public int IdUserProperty
        {
            get { return _idUserProperty; }
            set { _idUserProperty = value; }
        }

        /// <summary>
        /// Gets or sets the id of the assignee operation
        /// </summary>
        [Column(Name = "idAssigneeOperation")]
        public int IdAssigneeOperation
        {
            get { return _idAssigneeOperation; }
            set { _idAssigneeOperation = value; }
        }

        /// <summary>
        /// Gets or sets the operator
        /// </summary>
        [Column(Name = "idRuleOperator")]
        public RuleOperator Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }

        /// <summary>
        /// Gets or sets the expression
        /// </summary>
        [Column(Name = "assigneeRuleExpression")]
        public string Expression
        {
            get { return _expression; }
            set { _expression = value; }
        }

        /// <summary>
        /// Gets or sets the id of the expression key
        /// </summary>
        [Column(Name = "idUserPropKeyValue")]
        public int? IdUserPropertyKeyValue
        {
            get { return _idUserPropertyKeyValue; }
            set { _idUserPropertyKeyValue = value; }
        }

        /// <summary>
        /// Gets or sets the id of the rule
        /// </summary>
        [Column(Name = "idRule")]
        public int? IdRule
        {
            get { return _idRule; }
            set { _idRule = value; }
        }

        /// <summary>
        /// Gets or sets the guid
        /// </summary>
        [Column(Name = "guidAssigneeRule")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Gets or sets the deployment state.
        /// </summary>
        [Column(Name = "dplyAssigneeRule")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Gets or sets the rule
        /// </summary>
        [Association(ThisKey = "IdRule", OtherKey = "Id")]
        public Rule Rule
        {
            get { return _rule; }
            set { _rule = value; }
        }
    }
}
