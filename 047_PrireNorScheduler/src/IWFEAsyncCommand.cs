/*
 * Command with a single parameterless, void Execute operation.
 */
using PrireNor.Scheduler;

namespace PrireNor.Scheduler
{
    public interface IWFEAsyncCommand
    {
        void Execute();
    }
}
