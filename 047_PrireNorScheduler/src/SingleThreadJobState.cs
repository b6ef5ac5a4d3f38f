/*
 * Block size for the single-threaded orchestrator, defaulting to 30 jobs.
 */
namespace PrireNor.Scheduler
{
  internal class SingleThreadJobState
  {
    public int BlockSize = 30;
  }
}
