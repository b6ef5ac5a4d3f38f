/*
 * Tracks how many custom job threads are running against a configured maximum and reports how many
 * more may start, capped by the worker threads the .NET thread pool still has free.
 */
using System.Threading;

namespace PrireNor.Scheduler
{  
  internal class CCustomJobThreadCounter
  {
    static int iThreadsCounter;
    static int iMaxThreads;

    public static int MaxThreads
    {
      get => iMaxThreads;
      set => iMaxThreads = value;
    }

    public static int AvailableThreads
    {
      get
      {
        if (iMaxThreads > 0)
        {
          ThreadPool.GetAvailableThreads(out int nAvailableThreads, out _);

          int couldBeAvailable = iMaxThreads - iThreadsCounter;
          if (nAvailableThreads <= 0)
          {
            return 0;
          }

          // The result is the smaller of the configured headroom and the pool's free worker
          // threads: with MaxThreads 10, a count of 3 and 5 free pool threads it returns 5.
          if (nAvailableThreads < couldBeAvailable)
          {
            couldBeAvailable = nAvailableThreads;
          }

          return couldBeAvailable;
        }
          return 0;
      }
    }

    public static void IncrementCount()
    {
      Interlocked.Increment(ref iThreadsCounter);
    }

    public static void DecrementCount()
    {
      Interlocked.Decrement(ref iThreadsCounter);
    }
  }
}
