/*
 * Event data holding one settable string, InvalidParameter, set through the constructor.
 */
using System;

namespace Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs
{
    public class InvalidScenarioEventArgs : EventArgs
    {
        public string InvalidParameter { get; set; }

        public InvalidScenarioEventArgs(string invalidParameter)
        {
            InvalidParameter = invalidParameter;
        }
    }
}
