using System;
using PrireNor.Commons.ProgressStatus;
using Vision.DA;

namespace Prirenor.MD.Deployment
{
    /// <summary>
    /// Contains the result of a service e.g getDependents,
    /// </summary>
    public interface INewVersionServices
    {
        /// <summary>
        /// Returns the Guid of the new version built from the given one.
        /// </summary>
        Guid NewVersion(Guid guid, CConfiguration configuration, IProgressStatus progressStatus);
    }
}
