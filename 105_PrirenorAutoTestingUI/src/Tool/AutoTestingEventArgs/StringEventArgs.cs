/*
 * Event data carrying one settable string, Parameter, given through the constructor.
 */
using System;

namespace Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs
{
    public class StringEventArgs : EventArgs
    {
        public string Parameter { get; set; }

        public StringEventArgs(string parameter)
        {
            Parameter = parameter;
        }
    }
}
