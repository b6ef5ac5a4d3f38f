using System.Data.Linq.Mapping;
using System;

namespace PrireNor.BusinessEntities.Processes
{   /// <summary>
    /// A small disambiguation is in order here. 
    /// There are two entirely different notions of Preconditions: tasks and rules. 
    /// Whereas a rule in the BPS is defined as a set of sequential expressions to be evaluated in order 
    /// to delegate a certain type of functionality, 
    /// the preconditions do really resemble a rule although they do not to keep this name. 
    /// The extra notation is there just to avoid confusion.
    /// </summary>
    [Table(Name = "TASKPRECONDITION")]
    public class TaskPrecondition
    {
        /// <summary>
        /// Zero until the database generates the key on insert.
        /// </summary>
        private int _id = default(int);
        private int _idTask = default(int);
        /// <summary>
        /// Non-nullable, so every precondition points at a rule. An unset value is stored as 0, not
        /// NULL.
        /// </summary>
        private int _idRule = default(int);
        /// <summary>
        /// Unlike the Guid fields of the other entities here, this one is not initialised. New
        /// instances carry Guid.Empty until a value is assigned.
        /// </summary>
        private Guid _guidTaskPrecondition;
        /// <summary>
        /// Plain int, not MetadataDeploymentState as on the sibling entities. It defaults to 0.
        /// </summary>
        private int _dplyTaskPrecondition;
        /// <summary>
        /// Identifier
        /// </summary>
        [Column(Name = "idTaskPrecondition", IsPrimaryKey = true, IsDbGenerated = true)]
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
        /// Id task
        /// </summary>
        [Column(Name = "idTask")]
        public int IdTask
        {
            get
            {
                return _idTask;
            }
            set
            {
                _idTask = value;
            }
        }

        /// <summary>
        /// Id rule
        /// </summary>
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

        /// <summary>
        /// Id global
        /// </summary>
        [Column(Name = "guidTaskPrecondition")]
        public Guid GuidTaskPrecondition
        {
            get
            {
                return _guidTaskPrecondition;
            }
            set
            {
                _guidTaskPrecondition = value;
            }
        }
        /// <summary>
        /// dply
        /// </summary>
        [Column(Name = "dplyTaskPrecondition")]
        public int DplyTaskPrecondition
        {
            get
            {
                return _dplyTaskPrecondition;
            }
            set
            {
                _dplyTaskPrecondition = value;
            }
        }

    }
}
