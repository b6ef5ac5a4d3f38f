namespace Prirenor.Metadata.ECM
{
    /// <summary>
    /// The content manager settings of a content type.
    /// </summary>
    public class ECMConfigurationParameters
    {
    }
}
