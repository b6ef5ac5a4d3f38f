/*
 * Common state for both persister kinds: the compression flag given at construction, a text
 * encoding that stays null until set, and the kind each subclass reports.
 */
using System.Text;

namespace Prirenor.Archiving.QueryObjects
{
    using DA.PersistenceServiceImpl;

    internal abstract class ArchivingPersistenceBase : IArchivingPersistenceObject
    {

        public ArchivingPersistenceBase(bool compressData)
        {
            this.CompressData = compressData;
        }

        public bool CompressData { get; set; }
        public Encoding TextEncoding { get; set; }
        public abstract PersisterType PersisterType { get; }

    }
}
