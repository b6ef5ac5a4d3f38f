/*
 * Contract for saving one or many migrated rows and deleting one by GUID.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Migrator
{
    public interface IMigratorServices
    {
        void Save( IMigratorObject relationalObject );
        void Save( IEnumerable<IMigratorObject> relationalObjects);
        void Delete( Guid identifier );
    }
}
