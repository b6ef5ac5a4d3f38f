/*
 * Records an object type with its previous and current integer versions.
 */
using Prirenor.Catalog;

namespace Prirenor.MD.Upgrade
{
    public class ObjectInfo
    {
        public Objects Type { get; set; }
        public int PreviousVersion { get; set; }
        public int CurrentVersion { get; set; }
    }
}
