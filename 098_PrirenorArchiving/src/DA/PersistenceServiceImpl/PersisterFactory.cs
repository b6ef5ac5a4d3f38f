/*
 * Maps a PersisterType to its persister: File gives the file store and Database the database
 * store. Both are built from the same configuration object, which must be of the matching kind.
 * Any other value throws.
 */
using Prirenor.Archiving.QueryObjects;
using System;

namespace Prirenor.Archiving.DA.PersistenceServiceImpl
{
    internal class PersisterFactory : IPersisterFactory
    {
		public IArchivedPersisterServices GetPersister(PersisterType persisterType, IArchivingPersistenceObject configuration)
		{
			IArchivedPersisterServices persisterService;
			switch (persisterType)
			{
				case PersisterType.File:
					persisterService = new FilePersisterServices(configuration);
					break;
                case PersisterType.Database:
                    persisterService = new ArchivedPersisterServices(configuration);
                    break;
                default:
					throw new Exception(
						string.Format("Persister type '{0}' not supported", persisterType.ToString()));
			}
			return persisterService;
		}
       
    }
}
