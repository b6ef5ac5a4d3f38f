namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    using System;

    /// <summary>
    /// Value object that describes a asynchronous workitem retry
    /// </summary>
    public class AsynchWiretry
    {
        /// <summary>
        /// Id del intento de ejecucion 
        /// </summary>
        private long _idAsynchWIRetry;

        /// <summary>
        /// Workitem asincrono
        /// </summary>
        private long _idAsynchWorkitem;

        /// <summary>
        /// Mensaje del resultado del intento
        /// </summary>
        private string _awrMessage;

        /// <summary>
        /// Fecha en que se realizo el intento
        /// </summary>
        private DateTime _awrRetryDate;

        /// <summary>
        /// Id del intento de ejecucion
        /// </summary>
        /// <value>The id asynch WI retry.</value>
        public long IdAsynchWIRetry { get => _idAsynchWIRetry; set => _idAsynchWIRetry = value; }

        /// <summary>
        /// Workitem asincrono
        /// </summary>
        /// <value>The id asynch workitem.</value>
        public long IdAsynchWorkitem { get => _idAsynchWorkitem; set => _idAsynchWorkitem = value; }

        /// <summary>
        /// Mensaje del resultado del intento
        /// </summary>
        /// <value>The awr message.</value>
        public string AwrMessage { get => _awrMessage; set => _awrMessage = value; }

        /// <summary>
        /// Fecha en que se realizo el intento
        /// </summary>
        /// <value>The awr retry date.</value>
        public DateTime AwrRetryDate { get => _awrRetryDate; set => _awrRetryDate = value; }
    }
}
