namespace Prirenor.Cloud.Catalog.Common.Deployment
{
    /// <summary>
    /// State of a deployment export run on the server; the server answers with the member name.
    /// </summary>
    public enum DeploymentStatus
    {
        Running = 0,
        Finish,
        Error
    }

    /// <summary>
    /// What a deployment export takes; sent to the server as JSON.
    /// </summary>
    public class ExportConfig
    {
    }
}
