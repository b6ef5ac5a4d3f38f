/*
 * Carries the parameters of a case-analysis request: a date range, a column name and units, and
 * chart report and report-set identifiers. It also holds analysis and grid position numbers;
 * workflow, workflow-class, stopwatch and counter identifiers; task and current user ids; and
 * filter and date strings. Every property passes straight through to its field, so the object
 * enforces no ranges and no relations between members.
 */
using System;
using PrireNor.Defs;

namespace PrireNor.Web.Services.Rest.QueryHandler.ValueObject
{
    public class AnalisysCasesRequestInfo
    {
        #region Fields

        /// <summary>
        /// DtFrom and DtTo default to DateTime.MinValue, and nothing here ensures that DtFrom is
        /// not after DtTo.
        /// </summary>
        private DateTime _dtFrom;
        private DateTime _dtTo;
        private String _columnName;
        private int _units;
        /// <summary>
        /// Both enum identifiers hold the enum's 0 value until they are assigned.
        /// </summary>
        private EChartReport _reportId;
        private EChartReportSet _reportSetId;
        private int _analysis;
        /// <summary>
        /// Row and Col are plain ints that default to 0, with no bounds check.
        /// </summary>
        private int _row;
        private int _col;
        /// <summary>
        /// IdWorkFlow, IdWfClass, IdStopWatch and IdCounter default to 0 and are not checked
        /// against each other.
        /// </summary>
        private int _idWorkFlow;
        private int _idWfClass;
        private int _idStopWatch;
        private int _idCounter;
        /// <summary>
        /// UserFilters is kept as an opaque string; no parsing or validation happens here.
        /// </summary>
        private String _userFilters;
        /// <summary>
        /// Date is a string held separately from DtFrom and DtTo, so setting one never updates the
        /// others.
        /// </summary>
        private String _date;
        /// <summary>
        /// TaskId and CurrentUserId are auto-properties declared among the fields, and both default
        /// to 0.
        /// </summary>
        public int TaskId { get; set; }
        public int CurrentUserId { get; set; }
        #endregion

        #region Properties

        public DateTime DtFrom
        {
            get
            {
                return _dtFrom;
            }
            set
            {
                _dtFrom = value;
            }
        }
        public DateTime DtTo
        {
            get
            {
                return _dtTo;
            }
            set
            {
                _dtTo = value;
            }
        }
        public string ColumnName
        {
            get
            {
                return _columnName;
            }
            set
            {
                _columnName = value;
            }
        }
        public int Units
        {
            get
            {
                return _units;
            }
            set
            {
                _units = value;
            }
        }
        public EChartReport ReportId
        {
            get
            {
                return _reportId;
            }
            set
            {
                _reportId = value;
            }
        }
        public EChartReportSet ReportSetId
        {
            get
            {
                return _reportSetId;
            }
            set
            {
                _reportSetId = value;
            }
        }
        /// <summary>
        /// Analysis is a bare int whose meaning is decided by the code that reads it.
        /// </summary>
        public int Analysis
        {
            get
            {
                return _analysis;
            }
            set
            {
                _analysis = value;
            }
        }
        public int Row
        {
            get
            {
                return _row;
            }
            set
            {
                _row = value;
            }
        }
        public int Col
        {
            get
            {
                return _col;
            }
            set
            {
                _col = value;
            }
        }
        public int IdWorkFlow
        {
            get
            {
                return _idWorkFlow;
            }
            set
            {
                _idWorkFlow = value;
            }
        }
        public int IdWfClass
        {
            get
            {
                return _idWfClass;
            }
            set
            {
                _idWfClass = value;
            }
        }
        public int IdStopWatch
        {
            get
            {
                return _idStopWatch;
            }
            set
            {
                _idStopWatch = value;
            }
        }
        public int IdCounter
        {
            get
            {
                return _idCounter;
            }
            set
            {
                _idCounter = value;
            }
        }
        public string UserFilters
        {
            get
            {
                return _userFilters;
            }
            set
            {
                _userFilters = value;
            }
        }
        public string Date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;
            }
        }
        #endregion
    }
}
