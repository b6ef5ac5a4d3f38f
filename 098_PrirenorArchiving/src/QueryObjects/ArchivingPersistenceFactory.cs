/*
 * Creates an empty persistence object of the requested kind with the compression flag applied.
 * File and Database are the two handled kinds, and any other value throws
 * InvalidPersistenceObjectException naming the value.
 */
using Prirenor.Archiving.DA.PersistenceServiceImpl;
using System;

namespace Prirenor.Archiving.QueryObjects
{
    internal static class ArchivingPersistenceFactory
    {
        public static IArchivingPersistenceObject GetPersistence(PersisterType type, bool compressData)
        {
            return GetPersistenceObject(type, compressData);

        }

        /// <summary>
        /// Each call returns a new instance, so settings applied to one object never reach another.
        /// </summary>
        private static IArchivingPersistenceObject GetPersistenceObject(PersisterType persisterType, bool compressData)
        {
            IArchivingPersistenceObject archivingObject;

            switch (persisterType)
            {
                case PersisterType.File:
                    archivingObject = new ArchivingPersistenceFile(compressData);
                    break;
                case PersisterType.Database:
                    archivingObject = new ArchivingPersistenceDatabase(compressData);
                    break;
                default:
                    throw new InvalidPersistenceObjectException(String.Format("Persister type '{0}' not supported", persisterType.ToString()));
            }

            return archivingObject;
        }

    }
}
