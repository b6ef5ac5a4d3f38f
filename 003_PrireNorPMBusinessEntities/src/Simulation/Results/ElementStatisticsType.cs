/*
 * Lists the element kinds used for statistics. No value is explicit, so default is StartEvent (0),
 * Task is 1 and Resource is 6.
 */
namespace PrireNor.PM.BusinessEntities.Simulation.Results
{
    public enum ElementStatisticsType
    {
        StartEvent,
        Task,
        IntermediateEvent,
        Gateway,
        EndEvent,
        Process,
        Resource
    }
}
