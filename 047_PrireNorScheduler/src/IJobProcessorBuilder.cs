/*
 * Builds and returns a list of ISchedulableJobRunner instances.
 */
using System.CodeDom;
using System.Collections.Generic;

namespace PrireNor.Scheduler
{
    public interface IJobProcessorBuilder
    {
        List<ISchedulableJobRunner> BuildJobProcessors();
    }
}
