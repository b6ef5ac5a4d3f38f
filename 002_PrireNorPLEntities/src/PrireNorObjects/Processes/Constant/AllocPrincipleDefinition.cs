/*
 * Names seven allocation principles, numbered 1 to 7, so the default value 0 matches none of them.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    /// <summary>
    /// Allocation principe field
    /// </summary>
    public enum AllocPrincipleDefinition
    {
        FIFO = 1,
        LIFO = 2,
        SPT = 3,
        LPT = 4,
        SRPT = 5,
        LRPT = 6,
        EDD = 7
    }
}
