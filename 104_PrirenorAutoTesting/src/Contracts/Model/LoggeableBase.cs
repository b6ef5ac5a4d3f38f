namespace Prirenor.AutoTesting.Contracts.Model
{
    /// <summary>
    /// Base object to be serialized by a log writer
    /// </summary>
    public abstract class LoggeableBase : ILoggeable
    {
        /// <summary>
        /// The log level assigned to the current instance
        /// </summary>
        [LogProperty(Order = 1)]
        public LogLevel Level { get; set; }

        /// <summary>
        /// The context assigned to the current instance
        /// </summary>
        [LogProperty(Order = 2)]
        public string Context { get; set; }

        /// <summary>
        /// The element assigned to the current instance
        /// </summary>
        [LogProperty(Order = 3)]
        public string Element { get; set; }

        /// <summary>
        /// The description assigned to the current instance
        /// </summary>
        [LogProperty(Order = 4)]
        public string Description { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        protected LoggeableBase()
        {
            // Element defaults to the runtime type name, so a derived log model is labelled by its
            // own class unless a caller overwrites it.
            this.Element = this.GetType().Name;
        }
    }

    /// <summary>
    /// Concrete log model for entries that need no dedicated type; Target is left out of the
    /// serialized fields.
    /// </summary>
    internal class GenericLogModel : LoggeableBase
    {

        [LogProperty(Ignore = true)]
        public string Target { get; set; }
    }
}
