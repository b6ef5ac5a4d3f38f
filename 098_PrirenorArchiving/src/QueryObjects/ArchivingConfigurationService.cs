/*
 * Wraps one persistence object created by the factory for the given type and lets callers set the
 * encoding, folder path or database configuration on it before taking it with GetArchivingObject.
 * Each type-specific setter does nothing when the object is of the other kind.
 */
using Prirenor.Archiving.DA.PersistenceServiceImpl;
using Prirenor.DA;
using System;
using System.Text;


namespace Prirenor.Archiving.QueryObjects
{
    internal class ArchivingConfigurationService
    {
        private readonly IArchivingPersistenceObject _archivingPersistenceObject = null;
        private Object _lockConfiguration = new Object();

        public ArchivingConfigurationService(PersisterType type, bool compressData)
        {
            _archivingPersistenceObject = ArchivingPersistenceFactory.GetPersistence(type, compressData);

        }

        /// <summary>
        /// UTF-8 is set first, so an empty name, an unknown name or a failed lookup all leave UTF-8
        /// in place; only a name that Encoding.GetEncoding resolves, such as "utf-16", replaces it.
        /// </summary>
        public void SetTextEncoding(string encodingName)
        {
            if (_archivingPersistenceObject != null)
            {
                _archivingPersistenceObject.TextEncoding = Encoding.UTF8;

                if (String.IsNullOrEmpty(encodingName))
                {
                    return;
                }

                Encoding encodingResult = null;

                try
                {
                    encodingResult = Encoding.GetEncoding(encodingName);
                }
                catch (Exception)
                {

                }

                if (encodingResult != null)
                {
                    _archivingPersistenceObject.TextEncoding = encodingResult;
                }
            }
        }

        public void SetArchivingPath(string archivingPath)
        {

            if (_archivingPersistenceObject is ArchivingPersistenceFile)
            {
                ((ArchivingPersistenceFile)_archivingPersistenceObject).ArchivingFolderPath = archivingPath;
            }
        }

        public void SetArchivingDBConfiguration(CConfiguration configuration)
        {
            if (_archivingPersistenceObject is ArchivingPersistenceDatabase)
            {
                ((ArchivingPersistenceDatabase)_archivingPersistenceObject).ArchivingDBConfiguration = configuration;
            }
        }

        public IArchivingPersistenceObject GetArchivingObject()
        {

            return _archivingPersistenceObject;
        }


    }
}
