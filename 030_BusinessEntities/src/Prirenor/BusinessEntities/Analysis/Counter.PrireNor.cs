using System.Data.Linq.Mapping;
using PrireNor.BusinessEntities.Processes;

namespace PrireNor.BusinessEntities.Analysis
{
    /// <summary>
    /// Represents a counter (analysis model).
    /// </summary>
    [Table(Name = "GRCOUNTER")]
    public class Counter
    {
        /// <summary>
        /// Written by the database on insert; any value set before SubmitChanges is replaced by the
        /// generated key.
        /// </summary>
        private int _id;
        
        /// <summary>
        /// Id (primary key) of the counter.
        /// </summary>
        [Column(Name = "idCounter", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private int _idUser;

        /// <summary>
        /// Id of creator (user) of the counter.
        /// </summary>
        [Column(Name = "idUser")]
        public int IdUser
        {
            get { return _idUser; }
            set { _idUser = value; }
        }

        private string _name;

        /// <summary>
        /// Name of the counter.
        /// </summary>
        [Column(Name = "counterName", CanBeNull = false)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _displayName;

        /// <summary>
        /// DisplayName of the counter.
        /// </summary>
        [Column(Name = "counterDisplayName", CanBeNull = false)]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        private string _description;

        /// <summary>
        /// Description of the counter.
        /// </summary>
        [Column(Name = "counterDescription", CanBeNull = false)]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        private int _idTask;

        /// <summary>
        /// Id of the task which triggered the counter (counter based on tasks creation).
        /// </summary>
        [Column(Name = "idTask")]
        public int IdTask
        {
            // Zero is a legal int value here, so a counter with no task set still carries IdTask 0
            // into the idTask column.
            get { return _idTask; }
            set { _idTask = value; }
        }

        /// <summary>
        /// Resolved by LINQ to SQL joining IdTask to Task.Id; the setter does not update IdTask, so
        /// assigning a Task alone leaves the stored key unchanged.
        /// </summary>
        private PrireNor.BusinessEntities.Processes.Task _task;

        /// <summary>
        /// Task which triggered the counter (counter based on tasks creation).
        /// </summary>
        [Association(ThisKey = "IdTask", OtherKey = "Id")]
        public PrireNor.BusinessEntities.Processes.Task Task
        {
            get { return _task; }
            set { _task = value; }
        }
    }
}
