using System;

namespace PrireNor.PM.BusinessEntities.EventArgs
{
    /// <summary>
    /// Class to use as event argument to handle exceptions ocurred
    /// </summary>
    public class ExceptionEventArgs : System.EventArgs
    {
        /// <summary>
        /// Exception ocurred
        /// </summary>
        public Exception Exception { get; set; }
    }
}
