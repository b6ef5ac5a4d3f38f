using System;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    /// <summary>
    /// VO that represents a public key with states for each process. Use for DRY
    /// </summary>
    public class KeyStateVO
    {
        /// <summary>
        /// Id case
        /// </summary>
        public int IdCase { get; set; }

        /// <summary>
        /// Id workflow
        /// </summary>
        public int IdWorkFlow { get; set; }

        /// <summary>
        /// Id workflow class
        /// </summary>
        public int IdWfClass { get; set; }

        /// <summary>
        /// State task
        /// </summary>
        public string TaskState { get; set; }

        /// <summary>
        /// Current page
        /// </summary>
        public int CurrentPage { get; set; }

        /// <summary>
        /// Total pages
        /// </summary>
        public int TotalPages { get; set; }

        /// <summary>
        /// Property that returns if this task is favorite 
        /// </summary>
        public bool IsFavorite { get; set; }

        /// <summary>
        /// Guid favorite
        /// </summary>
        public string GuidFavorite { get; set; }

        /// <summary>
        /// Property that return if this casos is open
        /// </summary>
        public bool IsOpen { get; set; }

        /// <summary>
        /// Property that returns if this task has been aborted
        /// </summary>
        public bool IsAborted { get; set; }

        /// <summary>
        /// Process Name of the task
        /// </summary>
        public string ProcessName { get; set; }

        /// <summary>
        /// Due date
        /// </summary>
        public DateTime DueDate { get; set; }

        /// <summary>
        /// List of Task info
        /// </summary>
        public List<TasksInfoVO> TaskInfoList { get; set; }

        /// <summary>
        /// Gets or Sets set if case is contextualized
        /// </summary>
        public bool IsContextualized { get; set; }

        /// <summary>
        /// The process is an activity plan process template
        /// </summary>
        public bool IsActivityPlan { get; set; }

        /// <summary>
        /// Gets the id of the adhoc process.
        /// </summary>
        /// <value>The id adhoc process.</value>
        public Guid? IdAdhocProcess { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether this instance is adhoc process.
        /// </summary>
        /// <value><c>true</c> if this instance is adhoc process; otherwise, <c>false</c>.</value>
        public bool IsAdhocProcess => IdAdhocProcess.HasValue;

        /// <summary>
        /// Gets or sets the rad number.
        /// </summary>
        /// <value>The rad number.</value>
        public string RadNumber
        {
            // RadNumber is a plain string with no format check.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is new.
        /// </summary>
        /// <value><c>true</c> if this instance is new; otherwise, <c>false</c>.</value>
        public bool IsNew
        {
            // IsNew is stored as given; nothing here derives it.
            get;
            set;
        }
    }
}
