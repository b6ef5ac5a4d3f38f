namespace Prirenor.Diagnostics.Collector.Health
{
    /// <summary>
    /// Defines a custom service availability selftest 
    /// </summary>
    public interface IAvailabilityTest
    {
        /// <summary>
        /// Name of self test
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Details of self test
        /// </summary>
        string Details { get; }

        /// <summary>
        /// Method that determines if the service is available or not
        /// </summary>
        bool IsAvailable();
    }
}
