using System;
using Prirenor.UtilCommon.Scheduler.Enum;

namespace Prirenor.UtilCommon.Scheduler.Interfaces
{
    /// <summary>
    /// Describe a CJopStep of a CJob
    /// </summary>
    public interface CJobStep : IJobStep, IDisposable
    {
        /// <summary>
        /// Gets or sets the dply job step.
        /// </summary>
        /// <value>
        /// The dply job step.
        /// </value>
        int DplyJobStep { get; set; }

        /// <summary>
        ///     Saves all the changes made to all the step properties.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if successful and <c>false</c> if an error occurs.
        /// </returns>
        bool Update();

        /// <summary>       
        /// Saves all the changes made in the jsCode
        /// </summary>
        bool UpdateJsCode(string jsCode);

        /// <summary>
        ///     Deletes the current step instance.
        /// </summary>
        bool Delete();
    }

}
