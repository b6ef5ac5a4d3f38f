using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Analysis
{
    /// <summary>
    /// Represents a process stopwatch instance (analysis model).
    /// </summary>
    [Table(Name = "GRPHASEINSTANCE")]
    public class PhaseInstance
    {
        private int _id;
        
        /// <summary>
        /// Process stopwatch instance id.
        /// </summary>
        [Column(Name = "idPhaseInstance", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Holds the Stopwatch.Id (idCustomPhase) this timing record belongs to; no association is
        /// mapped, so only the key is loaded.
        /// </summary>
        private int _idCustomPhase;

        /// <summary>
        /// Process stopwatch id.
        /// </summary>
        [Column(Name = "idCustomPhase")]
        public int IdCustomPhase
        {
            get { return _idCustomPhase; }
            set { _idCustomPhase = value; }
        }

        private int _idCase;

        /// <summary>
        /// Process stopwatch case.
        /// </summary>
        [Column(Name = "idCase")]
        public int IdCase
        {
            get { return _idCase; }
            set { _idCase = value; }
        }

        private DateTime _dateFrom;

        /// <summary>
        /// Date in which the process stopwatch started.
        /// </summary>
        [Column(Name = "dateFrom")]
        public DateTime DateFrom
        {
            get { return _dateFrom; }
            set { _dateFrom = value; }
        }

        /// <summary>
        /// A non-nullable DateTime, so a row read with a NULL dateTo cannot be materialised into
        /// this property.
        /// </summary>
        private DateTime _dateTo;

        /// <summary>
        /// Date in which the process stopwatch finished.
        /// </summary>
        [Column(Name = "dateTo")]
        public DateTime DateTo
        {
            get { return _dateTo; }
            set { _dateTo = value; }
        }

        /// <summary>
        /// Nullable so a record may carry no duration; nothing here derives it from DateFrom and
        /// DateTo, e.g. 09:00 to 10:30 would need 90 set explicitly.
        /// </summary>
        private int? _durationMinutes;

        /// <summary>
        /// Duration (in minutes) of the process stopwatch.
        /// </summary>
        [Column(Name = "durationMinutes")]
        public int? DurationMinutes
        {
            get { return _durationMinutes; }
            set { _durationMinutes = value; }
        }
    }
}
