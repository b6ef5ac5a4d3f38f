/*
 * Creates the BASiteEditor role row once. If ExistsEntityInstanceFast finds no instance 9997 for
 * SITES_ID_ROLE, it inserts the role with a fixed id, name, GUID and display name. It then removes
 * the cached "ET" entry for that entity so later lookups reload it, and it reports whether a row
 * was inserted.
 */
using System;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.AppTablesSchema;
using PrireNor.EntityManager;
using PrireNor.Cache;
using Prirenor.Injection.Attributes;

namespace PrireNor.Util.Sites
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    public class CSitesManager : ISitesManager
    {
        const string SCRIPT_INSERT_INTO_ROLE = @"INSERT INTO ROLE (idRole, roleName, guidRole, roleDisplayName, roleDescription, dplyRole, finalEnt) 
                                                         VALUES (@idRole, @roleName, @guidRole, @roleDisplayName, @roleDescription, @dplyRole, @finalEnt)";

        const string SITES_BA_ROLE = "BASiteEditor";
        const string SITES_GUID_ROLE = "19FE3806-09E0-469A-806F-14653E7E9746";
        const string SITES_DISPLAY_NAME = "Site Editor";
        const string ROLE_TABLE = "ROLE";
        /// <summary>
        /// Used as the entity id in the existence check, as the finalEnt column value and as the
        /// cache key. All three uses must stay equal so that CreateSitesRole finds and refreshes
        /// the row it inserts.
        /// </summary>
        const int SITES_ID_ROLE = 4;

        /// <summary>
        /// Created once per instance in the constructor. InsertSitesRole disposes it in its finally
        /// block, so call InsertSitesRole at most once per instance.
        /// </summary>
        private readonly IDataProvider _dataProvider;

        public CSitesManager()
        {
            _dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
        }

        /// <summary>
        /// Returns true only when it inserted the row, and false when the row already exists. The
        /// cache entry is removed after the insert, so the next lookup reloads entity data that
        /// includes the new row.
        /// </summary>
        public bool CreateSitesRole()
        {
            if (!ExistsSitesEntity())
            {
                InsertSitesRole();
                RemoveCacheSitesEntity();
                return true;
            }

            return false;
        }

        public virtual bool ExistsSitesEntity()
        {
            return CEntityManager.ExistsEntityInstanceFast(SITES_ID_ROLE, 9997);
        }

        public virtual void InsertSitesRole()
        {
            try
            {
                // The id 9997 must match the instance id checked by ExistsSitesEntity.
                _dataProvider.AddParameter("@idRole", EDataType.Int, 4, 9997);
                _dataProvider.AddParameter("@roleName", EDataType.NText, 26, SITES_BA_ROLE);
                _dataProvider.AddParameter("@guidRole", EDataType.Guid, 36, new Guid(SITES_GUID_ROLE));
                _dataProvider.AddParameter("@roleDisplayName", EDataType.NText, 40, SITES_DISPLAY_NAME);
                _dataProvider.AddParameter("@roleDescription", EDataType.NText, 100, string.Empty);
                _dataProvider.AddParameter("@dplyRole", EDataType.Int, 4, 0);
                _dataProvider.AddParameter("@finalEnt", EDataType.Int, 4, SITES_ID_ROLE);

                _dataProvider.RunInsertIdentity(SCRIPT_INSERT_INTO_ROLE, new AppTableIdentity(ROLE_TABLE, "idRole"), true);
            }
            finally
            {
                _dataProvider.Dispose();
            }
        }

        public virtual void RemoveCacheSitesEntity()
        {
            CCacheManager.GlobalCache.Remove("ET", SITES_ID_ROLE.ToString());
        }
    }
}
