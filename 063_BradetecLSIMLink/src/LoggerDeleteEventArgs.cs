/*
 * Carries the logger that is being deleted to handlers of a deletion notice.
 */
using System;

namespace Bradetec.LSIM.Link
{
    internal class LoggerDeleteEventArgs : EventArgs
    {
        public Logger Logger { get; private set; }

        internal LoggerDeleteEventArgs(Logger logger)
        {
            Logger = logger;
        }
    }
}
