using System;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace Prirenor.BusinessEntities.Processes
{
    /// <summary>
    /// Defines an exception transition
    /// </summary>
    [Table(Name = "EXCEPTIONTRANSITION")]
    public class ExceptionTransition
    {
        #region Variables

        /// <summary>
        /// Primary key assigned by the database on insert.
        /// </summary>
        private int _id;
        /// <summary>
        /// CanBeNull = false; a null name fails on submit.
        /// </summary>
        private string _name;
        private string _displayName;
        private string _description;
        /// <summary>
        /// Source and target task ids are non-nullable, so unset values are written as zero.
        /// </summary>
        private int _idTaskFrom;
        private int _idTaskTo;
        private int _idWorkflow;
        /// <summary>
        /// Nullable int; null means the flag was never set, which is distinct from zero.
        /// </summary>
        private int? _defaultOption;
        /// <summary>
        /// Not generated here; stays Guid.Empty until assigned.
        /// </summary>
        private Guid _guidExceptionTransition;
        /// <summary>
        /// Raw int deployment state; unset saves as zero.
        /// </summary>
        private int _dplyExceptionTransition;

        #endregion

        #region Properties

        /// <summary>
        /// Unique, auto-generated Id for the Exception Transition
        /// </summary>
        [Column(Name = "idExceptionTransition", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Exception transition name
        /// </summary>
        [Column(Name = "etName", CanBeNull = false)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Exception transition display name
        /// </summary>
        [Column(Name = "etDisplayName")]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// Exception transition description
        /// </summary>
        [Column(Name = "etDescription")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Task source of the transition
        /// </summary>
        [Column(Name = "idTaskFrom")]
        public int IdTaskFrom
        {
            get { return _idTaskFrom; }
            set { _idTaskFrom = value; }
        }

        /// <summary>
        /// Task target of the transition
        /// </summary>
        [Column(Name = "idTaskTo")]
        public int IdTaskTo
        {
            get { return _idTaskTo; }
            set { _idTaskTo = value; }
        }

        /// <summary>
        /// Process Id
        /// </summary>
        [Column(Name = "idWorkflow")]
        public int IdWorkflow
        {
            get { return _idWorkflow; }
            set { _idWorkflow = value; }
        }

        /// <summary>
        /// Flags the transition as default
        /// </summary>
        [Column(Name = "etDefaultOption")]
        public int? DefaultOption
        {
            get { return _defaultOption; }
            set { _defaultOption = value; }
        }

        /// <summary>
        /// Exception transition guid
        /// </summary>
        [Column(Name = "guidExceptionTransition")]
        public Guid GuidExceptionTransition
        {
            get { return _guidExceptionTransition; }
            set { _guidExceptionTransition = value; }
        }

        /// <summary>
        /// Exception transition deployment state
        /// </summary>
        [Column(Name = "dplyExceptionTransition")]
        public int DplyExceptionTransition
        {
            get { return _dplyExceptionTransition; }
            set { _dplyExceptionTransition = value; }
        }

        #endregion
    }
}
