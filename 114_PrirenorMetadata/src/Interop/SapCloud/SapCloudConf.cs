namespace Prirenor.Metadata.Interop.SapCloud
{
    /// <summary>
    /// The SAP Cloud Platform values of one environment.
    /// </summary>
    public class SapCloudConf
    {
        public string Destination { get; set; }
    }
}
