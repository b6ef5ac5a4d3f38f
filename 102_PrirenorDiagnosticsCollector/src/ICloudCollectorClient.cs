namespace Prirenor.Diagnostics.Collector
{
    /// <summary>
    /// Defines the cloud data collector client that receives data captured
    /// </summary>
    public interface ICloudCollectorClient
    {
        /// <summary>
        /// Push data collected by client
        /// </summary>
        void Push(byte[] evt);
    }
}
