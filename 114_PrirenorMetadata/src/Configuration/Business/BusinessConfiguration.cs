namespace Prirenor.Metadata.Configuration.Business
{
    /// <summary>
    /// The business options of the configuration.
    /// </summary>
    public class BusinessConfiguration
    {
    }
}
