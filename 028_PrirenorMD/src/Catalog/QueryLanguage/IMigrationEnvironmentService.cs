/*
 * Exposes a settable flag telling whether code runs during a migration.
 */
namespace Prirenor.MD.Catalog.QueryLanguage
{
    public interface IMigrationEnvironmentService
    {
        bool IsMigration { get; set; }
    }
}
