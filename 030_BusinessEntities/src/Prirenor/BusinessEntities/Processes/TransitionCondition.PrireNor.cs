/*
 * Maps one row of the TRANSITIONCONDITION table for LINQ to SQL: a named condition that belongs to
 * both a transition and a task, and that may point to a rule. IdTransition is the key that
 * Transition.TransitionConditions matches on. The Task and Transition properties resolve IdTask
 * and IdTransition against the Id of those entities.
 */
using System;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Xml.Serialization;


namespace PrireNor.BusinessEntities.Processes {
    /// <summary>
    /// Information about transition condition
    /// </summary>
    [Table(Name = "TRANSITIONCONDITION")]
    public class TransitionCondition {
        private int _id = default(int);
        private int _idTask = default(int);
        /// <summary>
        /// IdTask and IdTransition are non-nullable, so every condition row names both a task and a
        /// transition. A new object holds 0 in each until they are set.
        /// </summary>
        private int _idTransition = default(int);
        /// <summary>
        /// Nullable, unlike the other two ids, so a condition can exist without a rule.
        /// </summary>
        private int? _idRule = default(int?);
        /// <summary>
        /// Starts null while tcName is mapped as non-nullable, so set it before writing a new
        /// condition.
        /// </summary>
        private string _name = default(string);
        private string _displayName = default(string);
        /// <summary>
        /// Defaults to false, so a new condition is an ordinary one until it is flagged.
        /// </summary>
        private bool _isElse = default(bool);
        /// <summary>
        /// Each new instance gets a fresh Guid; loaded rows carry the stored
        /// guidTransitionCondition instead.
        /// </summary>
        private Guid _guid = Guid.NewGuid();
        private MetadataDeploymentState _deploymentState = default(MetadataDeploymentState);

        /// <summary>
        /// Identifier
        /// </summary>
        [Column(Name = "idTransitionCondition", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Task 
        /// </summary>
        [Column(Name = "idTask")]
        public int IdTask {
            get { return _idTask; }
            set { _idTask = value; }
        }

        /// <summary>
        /// Gets or sets the id transition
        /// </summary>
        [Column(Name = "idTransition")]
        public int IdTransition {
            get { return _idTransition; }
            set { _idTransition = value; }
        }

        /// <summary>
        /// Gets or sets the id rule
        /// </summary>
        [Column(Name = "idRule")]
        public int? IdRule {
            get { return _idRule; }
            set { _idRule = value; }
        }

        /// <summary>
        /// Transition name
        /// </summary>
        [Column(Name = "tcName", CanBeNull = false)]
        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Transition display name
        /// </summary>
        [Column(Name = "tcDisplayName")]
        public string DisplayName {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// Indicates whether the condition is "false" or "else"
        /// </summary>
        [Column(Name = "isElse")]
        public bool IsElse {
            get { return _isElse; }
            set { _isElse = value; }
        }

        /// <summary>
        /// Unique id for metadata comparison
        /// </summary>
        [Column(Name = "guidTransitionCondition")]
        public Guid Guid {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Deploy informacion
        /// </summary>
        [Column(Name = "dplyTransitionCondition")]
        public MetadataDeploymentState DeploymentState {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Neither reference is kept in step with its id. For example, changing IdTransition leaves
        /// Transition pointing at the old object until it is reassigned.
        /// </summary>
        private Task _task = null;
        /// <summary>
        /// Task
        /// </summary>
        [Association(ThisKey = "IdTask", OtherKey = "Id")]
        public Task Task {
            get { return _task; }
            set { _task = value; }
        }

        private Transition _transition = null;
        /// <summary>
        /// Transition
        /// </summary>
        [Association(ThisKey = "IdTransition", OtherKey = "Id")]
        public Transition Transition {
            get { return _transition; }
            set { _transition = value; }
        }
    }
}
