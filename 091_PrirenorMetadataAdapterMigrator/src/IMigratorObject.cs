/*
 * The members every migrated row shares: system and deleted flags.
 */
namespace Prirenor.Metadata.Adapter.Migrator
{
    public interface IMigratorObject
    {
        bool? IsSystem { get; set; }
        bool Deleted { get; set; }
    }
}
