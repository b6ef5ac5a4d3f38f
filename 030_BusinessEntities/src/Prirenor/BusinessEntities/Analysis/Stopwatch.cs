/*
 * Maps a row of GRCUSTOMPHASE for LINQ to SQL: a named phase bounded by two tasks, plus an owner
 * user id and an SLA number. IdTaskFrom and IdTaskTo each feed their own association, which
 * resolves that id to a Task.
 */
using System.Data.Linq.Mapping;
using Prirenor.BusinessEntities.Processes;

namespace Prirenor.BusinessEntities.Analysis
{
    [Table(Name="GRCUSTOMPHASE")]
    public class Stopwatch
    {
        public Stopwatch()
        {
        }

        /// <summary>
        /// The database generates this key on insert and LINQ to SQL reads it back after submit;
        /// PhaseInstance maps a column of the same name.
        /// </summary>
        [Column(Name="idCustomPhase", IsPrimaryKey = true, IsDbGenerated = true)]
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

        [Column(Name="cphName", CanBeNull=false)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [Column(Name="cphDisplayName", CanBeNull = false)]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        [Column(Name = "cphDescription", CanBeNull = false)]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Both task ids are plain ints, so one left unset is 0; TaskFrom and TaskTo each join
        /// their own id to Task.Id on their own, and nothing stops both ids from naming the same
        /// task.
        /// </summary>
        [Column(Name = "idTaskFrom")]
        public int IdTaskFrom
        {
            get { return _idTaskFrom; }
            set { _idTaskFrom = value; }
        }

        [Column(Name = "idTaskTo")]
        public int IdTaskTo
        {
            get { return _idTaskTo; }
            set { _idTaskTo = value; }
        }

        /// <summary>
        /// A plain int; the mapping states no unit for it.
        /// </summary>
        [Column(Name = "cphSLA")]
        public int SLA
        {
            get { return _SLA; }
            set { _SLA = value; }
        }

        [Association(ThisKey="IdTaskFrom", OtherKey="Id")]
        public Task TaskFrom
        {
            get { return _taskFrom; }
            set { _taskFrom = value; }
        }

        [Association(ThisKey="IdTaskTo", OtherKey="Id")]
        public Task TaskTo
        {
            get { return _taskTo; }
            set { _taskTo = value; }
        }

        private int _id;
        private int _idUser;
        private string _name;
        private string _displayName;
        private string _description;
        private int _idTaskFrom;
        private int _idTaskTo;
        private int _SLA;
        private Task _taskFrom;
        private Task _taskTo;
    }
}
