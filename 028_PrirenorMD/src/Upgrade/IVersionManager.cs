/*
 * Contract for reading and saving a version number for each Objects type in a database
 * configuration.
 */
using Prirenor.Catalog;
using Prirenor.DA;

namespace Prirenor.MD.Upgrade
{
    public interface IVersionManager
    {
        int? GetVersion(Objects type, CConfiguration cConfiguration);
        void SaveVersion(Objects type, int version, CConfiguration cConfiguration);
    }
}
