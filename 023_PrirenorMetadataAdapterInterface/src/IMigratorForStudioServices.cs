/*
 * Declares saving one or many IRelationalObject instances and deleting one by its Guid identifier.
 */
using System;
using System.Collections.Generic;
using Prirenor.MD;

namespace Prirenor.Metadata.Adapter.Interfaces
{
    public interface IMigratorForStudioServices
    {
        void Save(IRelationalObject relationalObject);

        void Save(IEnumerable<IRelationalObject> relationalObjects);

        void Delete(Guid identifier);
    }
}
