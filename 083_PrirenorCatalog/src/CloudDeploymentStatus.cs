/*
 * Cloud deployment states, numbered 0 (Running), 1 (Finish) and 2 (Error).
 */
namespace Prirenor.Catalog
{
    public enum CloudDeploymentStatus
    {
        Running = 0,
        Finish,
        Error,
    }
}
