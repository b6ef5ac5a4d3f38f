using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Xml.Serialization;
using PrireNor.BusinessEntities.Rules;

namespace PrireNor.BusinessEntities.Processes.Performers
{
    /// <summary>
    /// Represents the assignation rule for a task
    /// </summary>
    [Table(Name = "ASSIGNATIONRULE")]
    public class AssignationRule
    {
        private int _id;
        private int _idTask;
        /// <summary>
        /// This is stored by the enum's numeric value, so the enum numbering must not change.
        /// </summary>
        private AssignationMethod _assignationMethod;
        /// <summary>
        /// This is a non-nullable int, unlike AssigneeRule.IdRule, so every assignation rule refers
        /// to a rule. A zero matches no row.
        /// </summary>
        private int _idRule;
        /// <summary>
        /// The Guid is not generated here, so it must be set before insert or the row gets an
        /// all-zero Guid.
        /// </summary>
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;

        private Task _task;
        /// <summary>
        /// This is loaded through IdRule. It is null while the association is not loaded.
        /// </summary>
        private Rule _rule;

        public AssignationRule(){}

        /// <summary>
        /// Gets or sets the unique id
        /// </summary>
        [Column(Name="idAssigRule", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the id of the task to which this assignation rule belongs
        /// </summary>
        [Column(Name = "idTask")]
        public int IdTask
        {
            get { return _idTask; }
            set { _idTask = value; }
        }

        /// <summary>
        /// Gets or sets the assignation method
        /// </summary>
        [Column(Name = "idAssigMethod")]
        public AssignationMethod AssignationMethod
        {
            get { return _assignationMethod; }
            set { _assignationMethod = value; }
        }

        /// <summary>
        /// Gets or sets the id of the rule
        /// </summary>
        [Column(Name = "idRule")]
        public int IdRule
        {
            get { return _idRule; }
            set { _idRule = value; }
        }

        /// <summary>
        /// Gets or sets the guid
        /// </summary>
        [Column(Name = "guidAssigRule")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Gets or sets the deployment state.
        /// </summary>
        [Column(Name = "dplyAssigRule")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Gets or sets the task to which this assignation rule belongs
        /// </summary>
        [Association(ThisKey = "IdTask", OtherKey = "Id")]
        public Task Task
        {
            get { return _task; }
            set { _task = value; }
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
