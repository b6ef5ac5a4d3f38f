/*
 * Declares the persistence settings for compression, text encoding and persister type.
 */
using Prirenor.Archiving.DA.PersistenceServiceImpl;

namespace Prirenor.Archiving.QueryObjects
{
    public interface IArchivingPersistenceObject
    {
        bool CompressData { get; set; }

        System.Text.Encoding TextEncoding { get; set; }

        /// <summary>
        /// Unlike the other two settings, this property has only a getter, so callers cannot change
        /// the type through the interface.
        /// </summary>
        PersisterType PersisterType { get; }
    }
}
