using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Processes.Performers
{
    /// <summary>
    /// Represents the operation that should be applied to an assignation rule,
    /// in other words :
    /// an operation represents an assignee ( an assignee can be a role, a skill, a position, and so on),
    /// it works as "negation" mechanism ( operation not of the primitive ) 
    /// </summary>
    [Table(Name = "ASSIGNEEOPERATION")]
    public class AssigneeOperation
    {
        private int _id;
        private int _idAssignationRule;
        /// <summary>
        /// This is kept as a raw int. The meaning of each value is not defined by this type.
        /// </summary>
        private int _aoOperation;
        private bool _aoInclude;
        /// <summary>
        /// A null marks a top-level operation. Otherwise the row nests under another row of the
        /// same table, so operations form a tree.
        /// </summary>
        private int? _idParentAssigneeOperation;
        /// <summary>
        /// The constructor throws, so no instance ever reaches this field.
        /// </summary>
        private Guid _guidAssigneeOperation;
        private int _dplyAssigneeOperation;

        /// <summary>
        /// Any attempt to create this type throws, and that includes materialization by the data
        /// context, so no row of this table can be loaded or created through it.
        /// </summary>
        public AssigneeOperation()
        {
            throw new Exception("Please refactor this class before use it!");
        }

        /// <summary>
        /// Gets or sets the unique id
        /// </summary>
        [Column(Name = "idAssigneeOperation", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }


        /// <summary>
        /// Gets or sets the id of the assignation rule
        /// </summary>
        [Column(Name = "idAssigRule")]
        public int IdAssignationRule
        {
            get { return _idAssignationRule; }
            set { _idAssignationRule = value; }
        }

        /// <summary>
        /// Gets or sets the operation
        /// </summary>
        [Column(Name = "aoOperation")]
        public int AoOperation
        {
            get { return _aoOperation; }
            set { _aoOperation = value; }
        }

        /// <summary>
        /// Gets or sets whether it includes the operation
        /// </summary>
        [Column(Name = "aoInclude")]
        public bool AoInclude
        {
            get { return _aoInclude; }
            set { _aoInclude = value; }
        }

        /// <summary>
        /// Gets or sets the parent assignee operation id
        /// </summary>
        [Column(Name = "idParentAssigneeOper")]
        public int? IdParentAssigneeOperation
        {
            get { return _idParentAssigneeOperation; }
            set { _idParentAssigneeOperation = value; }
        }

        /// <summary>
        /// Gets or sets the guid
        /// </summary>
        [Column(Name = "guidAssigneeOperation")]
        public Guid GuidAssigneeOperation
        {
            get { return _guidAssigneeOperation; }
            set { _guidAssigneeOperation = value; }
        }

        /// <summary>
        /// Gets or sets the deployment state
        /// </summary>
        [Column(Name = "dplyAssigneeOperation")]
        public int DplyAssigneeOperation
        {
            get { return _dplyAssigneeOperation; }
            set { _dplyAssigneeOperation = value; }
        }
    }
}
