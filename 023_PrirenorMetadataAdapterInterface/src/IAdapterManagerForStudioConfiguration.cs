/*
 * Declares one yes/no configuration query, SupportRelationalProcess, for the studio adapter
 * manager.
 */
namespace Prirenor.Metadata.Adapter.Interfaces
{
    public interface IAdapterManagerForStudioConfiguration
    {
        bool SupportRelationalProcess();
    }
}
