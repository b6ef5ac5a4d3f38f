/*
 * Persistence settings for the file kind: adds the target folder path, which stays null until
 * ArchivingConfigurationService sets it, and reports PersisterType.File.
 */
using Prirenor.Archiving.DA.PersistenceServiceImpl;

namespace Prirenor.Archiving.QueryObjects
{

    internal sealed class ArchivingPersistenceFile : ArchivingPersistenceBase, IArchivingPersistenceObject
    {
        private string _archivingFolderPath;

        public ArchivingPersistenceFile(bool compressData)
            : base(compressData)
        {

        }

        public string ArchivingFolderPath
        {
            get
            {
                return _archivingFolderPath;
            }
            set
            {
                _archivingFolderPath = value;
            }
        }


        public override PersisterType PersisterType
        {
            get { return DA.PersistenceServiceImpl.PersisterType.File; }
        }
    }


}
