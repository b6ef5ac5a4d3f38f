/*
 * Declares a factory that returns a persister for a persister type and configuration.
 */
namespace Prirenor.Archiving.DA.PersistenceServiceImpl
{
    internal interface IPersisterFactory
    {
        IArchivedPersisterServices GetPersister(PersisterType type, QueryObjects.IArchivingPersistenceObject configuration);
    }

    public enum PersisterType
    {
        /// <summary>
        /// The values are explicit, so File stays 0 and Database stays 1 even if members are
        /// reordered.
        /// </summary>
        File = 0,
        Database = 1
    }
}
