/*
 * Maps one row of the GRCOUNTER table to an object for LINQ to SQL. Each property carries a Column
 * attribute naming its column and reads or writes one private field. The Task property is joined
 * through IdTask to Task.Id.
 */
using System.Data.Linq.Mapping;
using Prirenor.BusinessEntities.Processes;

namespace Prirenor.BusinessEntities.Analysis
{
    [Table(Name="GRCOUNTER")]
    public class Counter
    {
        public Counter()
        {
        }

        /// <summary>
        /// The database assigns this key on insert and LINQ to SQL reads it back after submit, so a
        /// value set before insert is not the one stored.
        /// </summary>
        [Column(Name="idCounter", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [Column(Name = "idUser")]
        public int IdUser
        {
            get { return _idUser; }
            set { _idUser = value; }
        }

        /// <summary>
        /// CanBeNull=false tells LINQ to SQL this column does not take null; set Name, DisplayName
        /// and Description before submitting a new row.
        /// </summary>
        [Column(Name="counterName" , CanBeNull=false)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [Column(Name="counterDisplayName", CanBeNull = false)]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        [Column(Name="counterDescription", CanBeNull=false)]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// A plain int, so an unset task id is 0, and the Task association below then looks for a
        /// Task whose Id is 0.
        /// </summary>
        [Column(Name="idTask")]
        public int IdTask
        {
            get { return _idTask; }
            set { _idTask = value; }
        }

        [Association(ThisKey="IdTask", OtherKey="Id")]
        public Task Task
        {
            get { return _task; }
            set { _task = value; }
        }
        
        
        private int _id;
        private int _idUser;
        private string _name;
        private string _displayName;
        private string _description;
        private int _idTask;
        private Task _task;


    }
}
