/*
 * Serializable data holder describing a case for the page, with nested summaries of the creator,
 * the current task and the process.
 */
using System;

namespace PrireNor.Render.Controls
{
    /// <summary>
    /// Summary of the case shown on the page: its number and solution date, who created it, the
    /// current activity and the process.
    /// </summary>
    [Serializable]
    public class CaseSummary : Control
    {
        public string RadicationNumber { get; set; }
        /// <summary>
        /// Typed object, so whatever value the page is given is carried as it is, without a date
        /// conversion.
        /// </summary>
        public object SolutionDate { get; set; }
        public UserSummary CreatorInfo { get; set; }
        public TaskSummary TaskInfo { get; set; }
        public ProcessSummary ProcessInfo { get; set; }

        /// <summary>
        /// Each nested type is marked serializable too, because serializing a CaseSummary also
        /// serializes the objects its properties hold.
        /// </summary>
        [Serializable]
        public class UserSummary
        {
            public int Id { get; set; }
            public string UserName { get; set; }
            public string Domain { get; set; }
            public string FullName { get; set; }
        }

        /// <summary>
        /// Shared identity and help fields of TaskSummary and ProcessSummary.
        /// </summary>
        [Serializable]
        public class Summary
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string DisplayName { get; set; }
            public string Description { get; set; }
            public string HelpText { get; set; }
            public string HelpURL { get; set; }
        }

        [Serializable]
        public class TaskSummary : Summary
        {
            public bool AllowsReassign { get; set; }
            public object WIEstimatedSolutionDate { get; set; }
        }

        [Serializable]
        public class ProcessSummary : Summary
        {
            public int IdWFClass { get; set; }
            public int IdCategory { get; set; }
        }
    }
}
