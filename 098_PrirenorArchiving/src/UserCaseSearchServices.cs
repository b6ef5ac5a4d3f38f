/*
 * Finds a user's archived cases by querying the persister with a UserCatalogIndex keyed by user
 * id. The GUID overload always throws.
 */
using System;
using System.Collections.Generic;
using Prirenor.Archiving.DA;
using Prirenor.Archiving.DA.Indexes;

namespace Prirenor.Archiving
{
    internal class UserCaseSearchServices : IArchivedSearchServices
    {
        private readonly IArchivedPersisterServices _persister;

        public UserCaseSearchServices(IArchivedPersisterServices persister)
        {
            _persister = persister;
        }

        public bool Get(Guid idCase, out string jsonCase)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// Any exception, from building the index or from the query, becomes a false result with a
        /// null list, so callers cannot tell a failure from an empty match by the flag alone.
        /// </summary>
        public bool Get(int id, out List<string> json)
        {
            try
            {
                var index = new UserCatalogIndex();
                return _persister.QueryIndex(index, id, out json);
            }
            catch (Exception)
            {
                json = null;
                return false;
            }
        }

    }
}
