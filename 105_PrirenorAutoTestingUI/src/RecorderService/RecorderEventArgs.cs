/*
 * Carries one text message from the recorder service and its launcher to their listeners.
 */
using System;

namespace Prirenor.AutoTesting.UI.RecorderService
{

    internal class RecorderEventArgs : EventArgs
    {
        public string Message { get; set; }

        public RecorderEventArgs (string message)
        {
            Message = message;
        }
    }
}
