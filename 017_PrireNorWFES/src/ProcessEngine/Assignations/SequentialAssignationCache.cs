namespace PrireNor.WFES.ProcessEngine.Assignations
{
    #region using

    using System;
    using System.Collections.Concurrent;

    using Prirenor.Diagnostics.Collector;

    #endregion

    /// <summary>
    /// This is a process-wide, static, round-robin memory that is shared by all callers. Keys are
    /// "taskId_ruleGuid", for example "12_&lt;guid&gt;". Nothing is ever removed, so entries last
    /// for the whole process.
    /// </summary>
    public class SequentialAssignationCache
    {
        // cache to be used for sequential
        static ConcurrentDictionary<string, int> internal_cache = new ConcurrentDictionary<string, int>();

        #region Methods

        /// <summary>
        /// Get last stored userid that was assigned to specified task in chunk
        /// </summary>
        /// <param name="taskId">task id</param>
        /// <param name="guidAssigRule">assignation rule guid</param>
        /// <return>user id who was assigned for this task</return>
        public static int GetTaskLastAssignee(int taskId, Guid guidAssigRule)
        {
            string key = string.Format(KEY_FORMAT, taskId, guidAssigRule.ToString());
            if (internal_cache.ContainsKey(key))
                return internal_cache[key];

            // 0 means no user has been assigned yet for this task and rule.
            return 0;
        }

        /// <summary>
        /// Set user in cache as last assigned for task and assignation rule
        /// </summary>
        /// <param name="taskId">task id</param>
        /// <param name="guidAssigRule">assignation rule guid</param>
        /// <param name="userId">user id who was assigned for this task</param>
        public static void SetTaskLastAssignee(int taskId, Guid guidAssigRule, int userId)
        {
            string key = string.Format(KEY_FORMAT, taskId, guidAssigRule.ToString());
            // Whichever call runs last wins, and concurrent sets may overwrite each other.
            if (internal_cache.ContainsKey(key))
                internal_cache[key] = userId;
            else
                internal_cache.TryAdd(key, userId);
        }

        #endregion
        #region variables

        /// <summary>
        /// Format for cache keys
        /// </summary>
        private const string KEY_FORMAT = "{0}_{1}";

        #endregion
    }
}
