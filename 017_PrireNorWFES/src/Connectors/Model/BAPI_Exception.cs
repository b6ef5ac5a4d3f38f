using System;

namespace PrireNor.WFES.Connectors.Model
{
    /// <summary>
    /// entity for ExceptionXML of connector instance
    /// </summary>
    public class BAPI_Exception
    {
        /// <summary>
        /// the exception key
        /// </summary>
        public string ExceptionKey { get; set; }
        /// <summary>
        /// the action of the exception
        /// </summary>
        public string Action { get; set; }
        /// <summary>
        /// the documentation of the exception
        /// </summary>
        public string Documentation { get; set; }
        /// <summary>
        /// the message of the exception
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// the transition of the exception
        /// </summary>
        public Guid Transition { get; set; }
    }
}
