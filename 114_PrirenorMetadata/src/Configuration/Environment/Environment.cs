namespace Prirenor.Metadata.Configuration.Environment
{
    /// <summary>
    /// The environment options of the configuration.
    /// </summary>
    public class Environment
    {
    }
}
