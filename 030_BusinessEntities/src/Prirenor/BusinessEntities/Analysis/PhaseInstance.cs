/*
 * Maps a row of GRPHASEINSTANCE for LINQ to SQL: for one case (IdCase) and one custom phase
 * (IdCustomPhase), a start date, an end date and an optional duration in minutes.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Analysis
{
    [Table(Name="GRPHASEINSTANCE")]
    public class PhaseInstance
    {
        public PhaseInstance()
        {
        }

        [Column(Name="idPhaseInstance", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// A plain id with no Association attribute; its column name matches the key column of
        /// GRCUSTOMPHASE, which the Stopwatch class maps.
        /// </summary>
        [Column(Name="idCustomPhase")]
        public int IdCustomPhase
        {
            get { return _idCustomPhase; }
            set { _idCustomPhase = value; }
        }

        [Column(Name="idCase")]
        public int IdCase
        {
            get { return _idCase; }
            set { _idCase = value; }
        }

        [Column(Name="dateFrom")]
        public DateTime DateFrom
        {
            get { return _dateFrom; }
            set { _dateFrom = value; }
        }

        [Column(Name="dateTo")]
        public DateTime DateTo
        {
            get { return _dateTo; }
            set { _dateTo = value; }
        }

        /// <summary>
        /// Nullable, unlike the two dates; nothing in this class computes it from DateFrom and
        /// DateTo, so it is stored exactly as set.
        /// </summary>
        [Column(Name="durationMinutes")]
        public Nullable<int> DurationMinutes
        {
            get { return _durationMinutes; }
            set { _durationMinutes = value; }
        }

        private int _id;
        private int _idCustomPhase;
        private int _idCase;
        private DateTime _dateFrom;
        private DateTime _dateTo;
        private Nullable<int> _durationMinutes;
    }
}
