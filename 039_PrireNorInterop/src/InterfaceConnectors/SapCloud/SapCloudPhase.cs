/*
 * Two-value enum that tells the Import phase from the Export phase.
 */
namespace PrireNor.Interop.InterfaceConnectors.SapCloud
{
    public enum SapCloudPhase
    {
        Import,
        Export
    }
}
