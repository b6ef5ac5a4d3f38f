using System.Collections.Generic;
using System.Threading;
using Prirenor.UtilCommon.Scheduler.Interfaces;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// Marks the internal (process scheduling) jobs: the type argument of their selector and processor.
    /// </summary>
    public interface IPrirenorJob
    {
    }

    /// <summary>
    /// Marks the custom jobs: the type argument of their selector and processor.
    /// </summary>
    public interface IPrirenorCustomJob
    {
    }

    /// <summary>
    /// Selects the internal jobs due to run (see PrirenorJobSelector).
    /// </summary>
    public interface IPrirenorJobSelector : IJobSelector<IPrirenorJob>
    {
    }

    /// <summary>
    /// Selects the custom jobs due to run (see PrirenorCustomJobSelector).
    /// </summary>
    public interface IPrirenorCustomJobSelector : IJobSelector<IPrirenorCustomJob>
    {
    }

    /// <summary>
    /// Processes an internal job (see PrirenorJobProcessor).
    /// </summary>
    public interface IPrirenorJobProcessor : IJobProcessor<IPrirenorJob>
    {
    }

    /// <summary>
    /// Processes a custom job (see PrirenorCustomJobProcessor).
    /// </summary>
    public interface IPrirenorCustomJobProcessor : IJobProcessor<IPrirenorCustomJob>
    {
    }

    /// <summary>
    /// Processes a CJob (see CJobProcessor).
    /// </summary>
    public interface ICJobProcessor : IJobProcessor<CJob>
    {
    }

    /// <summary>
    /// Runs a job's steps (see GenericJobProcessor).
    /// </summary>
    public interface IGenericJobProcessor
    {
        void RunSingleJob(CJob oJob, ManualResetEvent manualResetEvent);

        Dictionary<string, object> RetrySingleJobRPA(CJob oJob);

        void RunCustomJob(object objJob);
    }
}
