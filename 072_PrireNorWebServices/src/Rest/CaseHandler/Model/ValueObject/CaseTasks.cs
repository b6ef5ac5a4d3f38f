/*
 * Pairs a case id with a list of its tasks. Neither field is initialized, so Tasks stays null
 * until it is assigned.
 */
namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    using System.Collections.Generic;

    public class CaseTasks
    {
        /// <summary>
        /// The _id case
        /// </summary>
        private int _idCase;

        /// <summary>
        /// The _tasks
        /// </summary>
        private List<TaskInfo> _tasks;

        public int IdCase { get => this._idCase; set => this._idCase = value; }

        public List<TaskInfo> Tasks { get => this._tasks; set => this._tasks = value; }
    }
}
