/*
 * Declares a loader run through Execute, with a settable Executed flag.
 */
namespace Prirenor.Catalog.Server.SystemMetadata
{
    public interface ISystemMetadataLoader
    {
        void Execute();
        bool Executed { get; set; }
    }
}
