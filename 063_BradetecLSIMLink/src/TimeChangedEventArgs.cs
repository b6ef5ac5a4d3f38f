/*
 * Holds the model time of a time change, settable only inside the assembly.
 */
using System;

namespace Bradetec.LSIM.Link
{
    public class TimeChangedEventArgs : EventArgs
    {
        public double Time { get; internal set; }
    }
}
