namespace Prirenor.Diagnostics.Collector
{
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Query event
    /// </summary>
    public class DBTime : DiagnosticEvent
    {
        /// <inheritdoc /> 
        public override bool IsControlEvent
        {
            get
            {
                return false;
            }
        }

        /// <summary> 
        /// Initializes a new instance of the <see cref="DBTime"/> class.
        /// </summary>
        public DBTime() : base("Query")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DBTime"/> class.
        /// </summary>
        /// <param name="eventType">Event type</param>
        public DBTime(string eventType) : base(eventType)
        {
        }

        /// <inheritdoc />
        protected override void OnFinish()
        {
            EndTime = DateTime.Now;
            // Database time is what remains after business and external time are subtracted from
            // the total. Example: 500 − 200 − 100 = 200 ms.
            TimeDB = TotalTime - TimeBA - TimeExternal;
            Context?.Leave(this);
        }
    }

    /// <summary>
    /// Business Ascencion event
    /// </summary>
    [Serializable]
    public class BATime : DiagnosticEvent
    {
        /// <summary>
        /// Custom converter to BATime from a string.
        /// </summary>
        public static implicit operator BATime(string eventTypeName) => new BATime(eventTypeName);

        /// <inheritdoc /> 
        public override bool IsControlEvent
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BATime"/> class.
        /// </summary>
        /// <param name="eventName">Event name</param>
        public BATime(string eventName) : base(eventName)
        {
        }
    }
}
