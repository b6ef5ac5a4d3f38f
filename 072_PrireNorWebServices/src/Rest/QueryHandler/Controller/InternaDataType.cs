using PrireNor.Web.Services.Rest.Base.NamedValue;

namespace PrireNor.Web.Services.Rest.QueryHandler.Controller
{
    /// <summary>
    /// The NamedValue strings are the wire names of the internal data lists. None is -1, so the
    /// default value 0 means Application.
    /// </summary>
    public enum InternaDataType
    {
        /// <summary>
        /// The none
        /// </summary>
        [NamedValue("NONE")]
        None = -1,

        /// <summary>
        /// The application
        /// </summary>
        [NamedValue("APPS")]
        Application = 0,

        /// <summary>
        /// The category
        /// </summary>
        [NamedValue("CATEGORIES")]
        Category = 1,

        /// <summary>
        /// The wf class
        /// </summary>
        [NamedValue("PROCESSES")]
        WFClass = 2,

        /// <summary>
        /// The task state
        /// </summary>
        [NamedValue("TASKSTATES")]
        TaskState = 3
    }
}
