/*
 * Reads the archiving settings and returns a persistence object configured for file or database
 * storage. ArchivingPersisterType picks the kind, and CompressCatalogData and Encoding apply to
 * both. The file kind takes ArchivingFilesPath, while the database kind builds a CConfiguration
 * from ArchivingProvider and ArchivingDSNDB. An empty or blank type setting returns null, and an
 * unknown name or an invalid database configuration throws.
 */
using Prirenor.Archiving.DA.PersistenceServiceImpl;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Settings;
using System;


namespace Prirenor.Archiving.QueryObjects
{
    public class ArchivingConfigurationFacade
    {

        public IArchivingPersistenceObject GetArchivingPersistenceObject(CAppSettings settingsFactory)
        {
            IArchivingPersistenceObject persistencePort = null;
            PersisterType type;
            String persistenceType = settingsFactory["ArchivingPersisterType"];

            if (!String.IsNullOrWhiteSpace(persistenceType))
            {
                // Enum.IsDefined matches member names exactly, so "File" passes but "file" goes to
                // the else branch; the ignore-case flag on TryParse therefore changes nothing for
                // names that reach it.
                if (Enum.IsDefined(typeof(PersisterType), persistenceType))
                {
                    Enum.TryParse<PersisterType>(persistenceType, true, out type);

                    // A missing setting becomes an empty string before ReadBoolean is called.
                    var compressData = UtilCommon.UtilCommons.ReadBoolean(settingsFactory["CompressCatalogData"] ?? String.Empty);
                    String textEncoding = settingsFactory["Encoding"] ?? String.Empty;

                    switch (type)
                    {
                        case PersisterType.File:
                            persistencePort = CreateDatabaseConfigurationObjectFile(compressData, settingsFactory["ArchivingFilesPath"], textEncoding);
                            break;

                        case PersisterType.Database:

                            CConfiguration configuration;
                            try
                            {
                                configuration = new CConfiguration(
                                            settingsFactory["ArchivingProvider"] ?? String.Empty,
                                            settingsFactory["ArchivingDSNDB"] ?? String.Empty
                                            );
                            }
                            catch (System.Exception ex)
                            {
                                // Any failure while building the configuration is rethrown with
                                // the persister type prepended, keeping only the inner message.
                                throw new System.Exception(String.Format("Persister type '{0}'. Invalid Configuration. {1} ", type.ToString(), ex.Message));
                            }
                            persistencePort = CreateDatabaseConfigurationObjectConnection(compressData, configuration, textEncoding);
                            break;

                        default:
                            throw new System.Exception(String.Format("Persister type '{0}' not supported ", type.ToString()));

                    }

                }
                else
                {
                    throw new System.Exception(String.Format("Persister type '{0}' not supported", persistenceType.ToString()));
                }
            }
            return persistencePort;

        }

        /// <summary>
        /// Builds a file persister, sets its folder path and encoding, and returns it; the path is
        /// passed on as read, without the empty-string fallback that the other settings get.
        /// </summary>
        public IArchivingPersistenceObject CreateDatabaseConfigurationObjectFile(bool compressData, string path, String encoding)
        {
            ArchivingConfigurationService configurationService = new ArchivingConfigurationService(PersisterType.File, compressData);
            configurationService.SetArchivingPath(path);
            configurationService.SetTextEncoding(encoding);

            return configurationService.GetArchivingObject();

        }

        /// <summary>
        /// The database counterpart: the configuration is set before the encoding, and both setters
        /// act on the same object that is returned.
        /// </summary>
        public IArchivingPersistenceObject CreateDatabaseConfigurationObjectConnection(bool compressData, CConfiguration configuration, String encoding)
        {
            ArchivingConfigurationService configurationService = new ArchivingConfigurationService(PersisterType.Database, compressData);
            configurationService.SetArchivingDBConfiguration(configuration);
            configurationService.SetTextEncoding(encoding);

            return configurationService.GetArchivingObject();

        }

    }
}
