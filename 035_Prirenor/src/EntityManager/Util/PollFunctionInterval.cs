using System;
using System.Threading;

namespace PrireNor.EntityManager.Util
{
    /// <summary>
    /// Runs a function on a background thread every given number of seconds (the maintenance
    /// window poll). Start begins polling, IsAlive tells whether the thread still runs and Restart
    /// starts a new thread after the old one died. An exception of the function is traced and the
    /// polling goes on.
    /// </summary>
    public class PollFunctionInterval
    {
        private readonly int _secondsInterval;
        private readonly Action _function;
        private Thread _thread;

        public PollFunctionInterval(int secondsInterval, Action function)
        {
            _secondsInterval = secondsInterval;
            _function = function;
        }

        public void Start()
        {
            _thread = new Thread(Run) { IsBackground = true };
            _thread.Start();
        }

        public bool IsAlive()
        {
            return _thread != null && _thread.IsAlive;
        }

        public void Restart()
        {
            if (!IsAlive())
            {
                Start();
            }
        }

        private void Run()
        {
            while (true)
            {
                try
                {
                    _function();
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.TraceError(e.ToString());
                }
                Thread.Sleep(TimeSpan.FromSeconds(_secondsInterval));
            }
        }
    }
}
