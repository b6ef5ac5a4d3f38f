/*
 * Carries one case row for a task list: the case, work item and task ids, due date, process and
 * activity names, favorite status and a set of custom column values keyed by name. Every member is
 * a plain get/set over its backing field, and there is no constructor, so each value starts at its
 * CLR default.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    /// <summary>
    /// Class that represents the taks info
    /// </summary>
    public class CasesReturn
    {
        private int _idCase;
        /// <summary>
        /// IdWorkitem is a long, unlike the int case and task ids, so copying it into an int
        /// elsewhere can overflow.
        /// </summary>
        private long _idWorkItem;
        private int _idTask;
        /// <summary>
        /// An unset due date stays DateTime.MinValue rather than null, so a missing date can't be
        /// told apart from that value.
        /// </summary>
        private DateTime _dueDate;
        private string _processName;
        private bool _isFavorite;
        /// <summary>
        /// IsFavorite and GuidFavorite are independent; nothing here keeps them consistent.
        /// </summary>
        private string _guidFavorite;
        private string _activityName;
        private int _idWfClass;
        /// <summary>
        /// Null until assigned. Values are untyped objects, so readers must cast each one according
        /// to its column.
        /// </summary>
        private Dictionary<string, object> _customizedColumns;

        public int IdCase
        {
            get
            {
                return _idCase;
            }
            set
            {
                _idCase = value;
            }
        }
        public long IdWorkitem
        {
            get
            {
                return _idWorkItem;
            }
            set
            {
                _idWorkItem = value;
            }
        }
        public int IdTask
        {
            get
            {
                return _idTask;
            }
            set
            {
                _idTask = value;
            }
        }
        public DateTime DueDate
        {
            get
            {
                return _dueDate;
            }
            set
            {
                _dueDate = value;
            }
        }
        public string ProcessName
        {
            get
            {
                return _processName;
            }
            set
            {
                _processName = value;
            }
        }
        public bool IsFavorite
        {
            get
            {
                return _isFavorite;
            }
            set
            {
                _isFavorite = value;
            }
        }
        public string GuidFavorite
        {
            get
            {
                return _guidFavorite;
            }
            set
            {
                _guidFavorite = value;
            }
        }
        public string ActivityName
        {
            get { return _activityName; }
            set { _activityName = value; }
        }

        /// <summary>
        /// Customized Columns Metadata and data
        /// </summary>
        public Dictionary<string, object> CustomizedColumns
        {
            get { return _customizedColumns; }
            set { _customizedColumns = value; }
        }

        /// <summary>
        /// IdWorkflowClass
        /// </summary>
        public int IdWfClass
        {
            get { return _idWfClass; }
            set { _idWfClass = value; }
        }
    }
}
