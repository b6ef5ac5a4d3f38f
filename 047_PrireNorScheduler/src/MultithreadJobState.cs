/*
 * Multithreaded run settings; non-positive NumThreads or BlockSize selects fallbacks.
 */
namespace PrireNor.Scheduler
{
  internal class MultithreadJobState
  {
    public int NumThreads;
    public int BlockSize;
    public bool DoLogging;
  }
}
