using PrireNor.WFES.WFE;
using System;

namespace PrireNor.WFES.WFE.WaitTaskEstimaedSolutionDate
{
    /// <summary>
    /// Recomputes the due date of a wait task when its duration changes.
    /// </summary>
    public interface IWaitTaskEstimatedSolutionDate
    {
        /// <summary>
        /// Calculates the estimated solution date for a wait task
        /// </summary>
        /// <param name="now">This date will be used as today</param>
        /// <param name="newValue">New duration to be used to calculate the new estimated solution date</param>
        /// <returns>New estimated solution date</returns>
        DateTime Calculate(System.DateTime now, int newValue, CProcess process);
    }
}
