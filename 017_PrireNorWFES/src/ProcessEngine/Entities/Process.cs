using System;

namespace PrireNor.WFES.ProcessEngine.Entities
{
    /// <summary>
    /// Holds process definition data; the durations carry no unit here.
    /// </summary>
    public class Process
    {
        #region Atributos

        /// <summary>
        /// Process Id
        /// </summary>
        public int IdWorkFlow { get; set; }

        /// <summary>
        /// Class Process Id
        /// </summary>
        public int IdWFclass { get; set; }

        /// <summary>
        /// Estimated running duration
        /// </summary>
        public int EstimatedDuration { get; set; }

        /// <summary>
        /// Extended estimated duration
        /// </summary>
        public int ExtendedEstimatedDuration { get; set; }

        /// <summary>
        /// Case access type (allow editing, allow view, allow view or edit)
        /// </summary>
        public CaseAccessType CaseAccessType { get; set; }

        /// <summary>
        /// True Supports scopes
        /// </summary>
        public bool SupportsScopes { get; set; }

        /// <summary>
        /// Display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Process guid
        /// </summary>
        public Guid GuidWorkflow { get; set; }

        /// <summary>
        /// Process class guid
        /// </summary>
        public Guid GuidWfClass { get; set; }
        #endregion
    }
}
