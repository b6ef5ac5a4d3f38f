using Prirenor.UtilCommon.Organization.Calendars.Entities;
using System;
using System.Collections.Generic;

namespace Prirenor.UtilCommon.Organization.Calendars.Solver
{
    /// <summary>
    /// Instancia de datos usados para encontrar una fecha solución pedida.
    /// </summary>
    public class SolutionDateData
    {
        #region Fields

        private int _time;
        private int _durationLeft;
        private DateTime _fromDate;

        #endregion

        #region Constructor

        /// <summary>
        /// Inicalizar una nueva instancia de la clase <see cref="SolutionDateData"/> clase.
        /// </summary>
        /// <param name="fromDate">Desde que fecha se empieza a evaluar</param>
        /// <param name="durationLeft">Duración en minutos que falta terminar</param>
        public SolutionDateData(DateTime fromDate, int durationLeft)
        {
            // -1 is the "not found" marker that KeepLooking tests. Valid results are minutes since
            // midnight, so they are never negative.
            _time = -1;
            _durationLeft = durationLeft;
            _fromDate = fromDate;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Indica si la duración terminó
        /// </summary>
        /// <returns>Verdadero mientras la duración esté en gestión</returns>
        public bool KeepLooking()
        {
            // Stays true until a solver step stores an end minute in Time.
            return _time == -1;
        }


        /// <summary>
        /// Retorna la lista de answer en base a la fecha consultada
        /// </summary>
        /// <param name="configuration">Contiene la información de los rangos de answer y de la configuración normal de answer</param>
        /// <returns>Lista de answer</returns>
        public List<WorkTimeVO> DayWorkTimes(WorkCalendarConfiguration configuration)
        {
            // The date is packed as a yyyyMMdd integer, so ranges and holidays can be matched by
            // plain integer comparison.
            int dateTime = UtilCommon.Organization.Calendars.Helper.WorkCalendarDateHelper.ConvertDateToInt(_fromDate);
            return configuration.DayWorkTimes(_fromDate, dateTime);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Result Date.
        /// </summary>
        /// <value>The Result.</value>
        public DateTime ResultDate
        {
            get
            {
                // Read only after Time is set. A result of 1440 (end of day) would mean hour 24,
                // which DateTime rejects, so it is clamped to 1439, which is 23:59. This getter
                // also overwrites the stored date.
                _time = _time == 1440 ? 1439 : _time;
                // Seconds are carried over from the start date and milliseconds are dropped. For
                // example, 1005 minutes gives 16:45.
                _fromDate = new DateTime(_fromDate.Year, _fromDate.Month, _fromDate.Day, _time / 60, _time % 60, _fromDate.Second);
                return _fromDate;
            }
        }

        /// <summary>
        /// Gets or sets the Date Calendar.
        /// </summary>
        /// <value>The Result.</value>
        public DateTime Date
        {
            get { return _fromDate; }
            set { _fromDate = value; }
        }

        /// <summary>
        /// Gets or sets the duration left.
        /// </summary>
        /// <value>The duration left.</value>
        public int DurationLeft
        {
            get { return _durationLeft; }
            set { _durationLeft = value; }
        }

        /// <summary>
        /// Gets or sets the time.
        /// </summary>
        /// <value>The time.</value>
        public int Time
        {
            get { return _time; }
            set { _time = value; }
        }

        #endregion
    }
}
