using System;

namespace Prirenor.Metadata.Authorization
{
    /// <summary>
    /// The schedule of a built-in (internal) job, whose start date callers move (072's RPA job
    /// updates; 047's CInternalJobSchedule implements it).
    /// </summary>
    public interface ICInternalJobSchedule
    {
        DateTime StartDate { get; set; }
    }
}
