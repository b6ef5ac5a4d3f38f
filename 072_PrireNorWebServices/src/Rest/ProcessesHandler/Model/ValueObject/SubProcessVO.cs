#region

using System;
using Prirenor.BusinessEntities.Processes;

#endregion

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    /// <summary>
    /// VO that represents a sub-process of a process in BPM
    /// </summary>
    public class SubProcessVO
    {
        /// <summary>
        /// Estimated date for the non final cases
        /// </summary>
        public string EstimatedDate { get; set; }

        /// <summary>
        /// Finished Date
        /// </summary>
        public string FinishDate { get; set; }

        /// <summary>
        /// The creation date of that case
        /// </summary>
        public string CreationDate { get; set; }

        /// <summary>
        /// GUID of the case
        /// </summary>
        public Guid GuidCase { get; set; }

        /// <summary>
        /// GUID of the Parent case
        /// </summary>
        public Guid? GuidParentCase { get; set; }

        /// <summary>
        /// Case number
        /// </summary>
        public int IdCase { get; set; }

        /// <summary>
        /// Workflow number
        /// </summary>
        public int IdWorkFlow { get; set; }

        /// <summary>
        /// Name of the process
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Constructor of a SubProcessVO Object
        /// </summary>
        public SubProcessVO(ProcessMap process)
        {
            // Only identifiers are copied; the dates and Name stay null until the caller sets
            // them.
            GuidCase = process.GuidCase;
            // Null when the case has no parent case.
            GuidParentCase = process.GuidParentCase;
            IdCase = process.IdCase;
            IdWorkFlow = process.IdWorkFlow;
        }
    }
}
