using System;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.QueryHandler.ValueObject {
    /// <summary>
    ///     Cases model
    /// </summary>
    public class CaseDataInfo {
        /// <summary>
        /// Setters are internal, so only this assembly fills in instances. Lists stay null until
        /// assigned.
        /// </summary>
        public CaseDataInfo() { }

        /// <summary>
        ///     Values of the case for displaying data
        /// </summary>
        public List<object> Objects { get; internal set; }

        /// <summary>
        ///     Case identifier
        /// </summary>
        public int IdCase { get; internal set; }

        /// <summary>
        ///     Work items of the case
        /// </summary>
        public List<long> CaseWorkItems { get; internal set; }

        /// <summary>
        ///     Workflow number
        /// </summary>
        public int IdWorkFlow { get; internal set; }

        /// <summary>
        ///     Identifier workflow
        /// </summary>
        public int IdWfClass { get; internal set; }

        /// <summary>
        ///     Case parent Identifier
        /// </summary>
        public int IdParentCase { get; internal set; }

        /// <summary>
        ///     Identifier that identify case is subprocess
        /// </summary>
        public bool IsSubprocess { get; internal set; }

        /// <summary>
        ///     Radicate Number
        /// </summary>
        public string RadNumber { get; internal set; }

        /// <summary>
        ///     Identifier of the N-Cases process
        /// </summary>
        public Guid? IdAdhocProcess { get; internal set; }

        /// <summary>
        ///     Identify if case belongs to an N-Cases process
        /// </summary>
        public bool IsAdhocProcess
        {
            // Derived only from IdAdhocProcess. Any non-null Guid, including Guid.Empty, counts as
            // true.
            get { return IdAdhocProcess.HasValue; }
        }
    }
}
