/*
 * Persistence settings for the database kind: adds the connection configuration that
 * ArchivingConfigurationService assigns after construction, and reports PersisterType.Database.
 * The configuration stays null until that assignment.
 */
using Prirenor.Archiving.DA.PersistenceServiceImpl;
using Prirenor.DA;

namespace Prirenor.Archiving.QueryObjects
{
    internal sealed class ArchivingPersistenceDatabase : ArchivingPersistenceBase, IArchivingPersistenceObject
    {
        private CConfiguration _archivingDBConfiguration;

        public ArchivingPersistenceDatabase(bool compressData)
            : base(compressData)
        {


        }

        public CConfiguration ArchivingDBConfiguration
        {
            get
            {
                return _archivingDBConfiguration;
            }
            set
            {
                _archivingDBConfiguration = value;
            }
        }

        public override PersisterType PersisterType
        {
            get { return DA.PersistenceServiceImpl.PersisterType.Database; }
        }
    }


}
