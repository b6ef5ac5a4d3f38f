/*
 * Maps a row of GRUSERQUERY for LINQ to SQL: an owner, a name and description, the ids of a report
 * set, workflow, workflow class, stopwatch and counter, a from and a to pair of offset type id and
 * offset length, and a dimension filter string. No Association attribute appears, so every related
 * id comes back as a bare number and no related row is loaded with the query.
 */
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Analysis
{
    [Table(Name="GRUSERQUERY")]
    public class UserQuery
    {
        public UserQuery()
        {
        }

        [Column(Name="idQuery", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [Column(Name="idUser")]
        public int IdUser
        {
            get { return _idUser; }
            set { _idUser = value; }
        }

        /// <summary>
        /// Declared non-null in the mapping, as is Description; set both before submitting a new
        /// row.
        /// </summary>
        [Column(Name="qryName",CanBeNull = false)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [Column(Name="qryDescription",CanBeNull=false)]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [Column(Name="idReportSet")]
        public int IdReportSet
        {
            get { return _idReportSet; }
            set { _idReportSet = value; }
        }

        [Column(Name = "idWorkflow")]
        public int IdWorkflow
        {
            get { return _idWorkflow; }
            set { _idWorkflow = value; }
        }

        [Column(Name="idWfClass")]
        public int IdWfClass
        {
            get { return _idWfClass; }
            set { _idWfClass = value; }
        }

        /// <summary>
        /// Plain ints, so an unset id is 0; no mapping in this class ties IdStopwatch or IdCounter
        /// to a Stopwatch or Counter row.
        /// </summary>
        [Column(Name="idStopwatch")]
        public int IdStopwatch
        {
            get { return _idStopwatch; }
            set { _idStopwatch = value; }
        }

        [Column(Name="idCounter")]
        public int IdCounter
        {
            get { return _idCounter; }
            set { _idCounter = value; }
        }

        /// <summary>
        /// The from bound is a type id plus a length, mirrored by IdToOffsetType and
        /// ToOffsetLength; the two pairs are stored on their own and nothing here checks that they
        /// agree.
        /// </summary>
        [Column(Name="idFromOffsetType")]
        public int IdFromOffsetType
        {
            get { return _idFromOffsetType; }
            set { _idFromOffsetType = value; }
        }

        [Column(Name="fromOffsetLength")]
        public int FromOffsetLength
        {
            get { return _fromOffsetLength; }
            set { _fromOffsetLength = value; }
        }

        [Column(Name="idToOffsetType")]
        public int IdToOffsetType
        {
            get { return _idToOffsetType; }
            set { _idToOffsetType = value; }
        }

        [Column(Name="toOffsetLength")]
        public int ToOffsetLength
        {
            get { return _toOffsetLength; }
            set { _toOffsetLength = value; }
        }

        /// <summary>
        /// No CanBeNull setting, so unlike Name and Description this string column is mapped as
        /// nullable, which is the LINQ to SQL default for reference types.
        /// </summary>
        [Column(Name="dimensionFilters")]
        public string DimensionFilters
        {
            get { return _dimensionFilters; }
            set { _dimensionFilters = value; }
        }

        private int _id;
        private int _idUser;
        private string _name;
        private string _description;
        private int _idReportSet;
        private int _idWorkflow;
        private int _idWfClass;
        private int _idStopwatch;
        private int _idCounter;
        private int _idFromOffsetType;
        private int _fromOffsetLength;
        private int _idToOffsetType;
        private int _toOffsetLength;
        private string _dimensionFilters;

    }
}
