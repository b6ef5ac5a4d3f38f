/*
 * Declares archiving of one package, which reports the result as a bool.
 */
using Prirenor.Archiving.DA;

namespace Prirenor.Archiving
{
    public interface IArchivedServices
    {
        bool Archive(Package package);
    }
}
