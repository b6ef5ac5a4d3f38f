using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.EntityManager.SharedMD;
using PrireNor.EntityManager.DA;
using PrireNor.EntityManager.EntityManager.Entities;
using Prirenor.MD.Persistence;
using Prirenor.Injection.Attributes;

namespace PrireNor.EntityManager.DA
{
    /// <summary>
    /// Data access for stakeholder's associated users
    /// </summary>
    [DefaultInterfaceImplementationAttribute(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class StakeHolderDA : IStakeHolderDA
    {
        #region propiedades
        /// <summary>
        /// Tabla en la que se guardan las relaciones entre los stakeholders 
        /// y los usuarios asociados.
        /// </summary>
        private const string NameRelationStakeHolder = "BASTAKEHOLDERUSER";

        /// <summary>
        /// Supplies the connection settings for each data provider this class opens, so every call
        /// goes to the database that configuration names.
        /// </summary>
        private readonly IDataBaseConfigurationProvider _dataBaseConfigurationProvider;
        #endregion

        #region Constructor

        public StakeHolderDA(IDataBaseConfigurationProvider dataBaseConfigurationProvider)
        {
            _dataBaseConfigurationProvider = dataBaseConfigurationProvider;
        }

        #endregion

        #region Funciones Públicas

        #region Administración
        /// <summary>
        /// Permite eliminar todas las relaciones de stakeholder asociadas a una entidad
        /// </summary>
        /// <param name="idEnt">Ide de la entidad que se va a desconectar de los stakeholders</param>       
        public void DeleteAllRelationsFromStakeHolderByIdEnt(int idEnt)
        {
            // The provider is created before the try block, so if creation throws there is nothing
            // to dispose and the finally block is never reached.
            IDataProvider m_oDataProvider = getDataProvider();
            try
            {
                // Removes every user link for the entity, whatever the user, stakeholder,
                // automatic mapping or disabled flag. With no matching rows it deletes nothing and
                // does not throw.
                string strQuery = string.Format(" DELETE {0} WHERE idEnt = @param0 ",
                                                           NameRelationStakeHolder);


                m_oDataProvider.AddParameter("@param0", EDataType.Int, 0, idEnt);

                m_oDataProvider.ExecuteQuery(strQuery);
            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }

        /// <summary>
        /// Inserts the relation stake holder.
        /// </summary>
        /// <param name="idWFUser">The id wF user.</param>
        /// <param name="idEntity">The id entity.</param>
        /// <param name="idEntitySH">The id entity SH.</param>
        /// <param name="autoMapping">if set to <c>true</c> [automatic mapping].</param>
        public void InsertRelationStakeHolder(int idWFUser, int idEntity, long idEntitySH, bool autoMapping, bool disabled)
        {
            // Each public method opens its own provider and releases it in finally. Parameters
            // added here belong only to the statement run on this provider.
            var dataProvider = this.getDataProvider();

            try
            {
                dataProvider.AddParameter("@param0", EDataType.Int, 0, idWFUser);
                dataProvider.AddParameter("@param1", EDataType.Int, 0, idEntity);
                // These three parameters are bound on every path. Only the branch for a positive
                // stakeholder id also binds @param2 and @param3, which its INSERT or UPDATE text
                // needs.
                dataProvider.AddParameter("@param4", EDataType.Boolean, 0, disabled);

                string strQuery;

                // A stakeholder id of zero or less only changes the disabled flag of an existing
                // link. If no row matches the user and entity, nothing is inserted and nothing is
                // reported.
                if (idEntitySH > 0)
                {
                    // This lookup opens a second provider of its own, so it does not share the
                    // parameters already bound on this one. The check and the later write are not
                    // run as one statement.
                    var existShMapping = this.ExistStakeHolderMapping(idWFUser, idEntity);
                    // If no link exists for this user and entity, a new row is inserted. If a link
                    // exists for the same stakeholder, its row is updated. A link to a different
                    // stakeholder throws, so a user and entity pair points to at most one
                    // stakeholder through this method.
                    if (existShMapping == null)
                        strQuery = "INSERT INTO " + NameRelationStakeHolder + " (idUser, idEnt, idStakeHolder, autoMapping, disabled) VALUES (@param0, @param1, @param2, @param3, @param4)";
                    else if (idEntitySH == existShMapping.GetValueOrDefault())
                        strQuery = "UPDATE " + NameRelationStakeHolder + " SET idStakeHolder = @param2, autoMapping = @param3, disabled = @param4 WHERE idEnt = @param1 AND idUser = @param0";
                    else
                        throw new NotSupportedException(Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>
                                    .Service.GetResourceOrDefault("associated-user-is-related-to-another-instance", "The selected user is already associated with another instance."));

                    // The stakeholder id is bound as a 64-bit value because it is a long, while
                    // the user and entity ids are ints bound as NUMBER.
                    dataProvider.AddParameter("@param2", EDataType.BigInt, 8, idEntitySH);
                    dataProvider.AddParameter("@param3", EDataType.Boolean, 0, autoMapping);
                }
                else
                    strQuery = "UPDATE " + NameRelationStakeHolder + " SET disabled = @param4 WHERE idEnt = @param1 AND idUser = @param0";

                dataProvider.ExecuteQuery(strQuery);
            } finally
            {
                this.DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Deletes the relation stake holder.
        /// </summary>
        /// <param name="idWFUser">The id wF user.</param>
        /// <param name="idEntity">The id entity.</param>
        /// <param name="idEntitySH">The id entity SH.</param>
        public void DeleteRelationStakeHolder(int idWFUser, int idEntity, long idEntitySH)
        {
            IDataProvider m_oDataProvider = null;
            var sSql = new StringBuilder();

            try
            {
                // The provider is created inside the try. If creation throws, the finally block
                // passes null to DisposeDataProvider, which returns at once.
                m_oDataProvider = getDataProvider();

                sSql.Append(string.Format("DELETE FROM {0}", NameRelationStakeHolder));

                // All three keys must match. A row for the same user and entity but a different
                // stakeholder is left in place.
                sSql.Append(" WHERE idUser = @param0 and idEnt = @param1 and idStakeHolder = @param2");

                m_oDataProvider.AddParameter("@param0", EDataType.Int, 0, idWFUser);
                m_oDataProvider.AddParameter("@param1", EDataType.Int, 0, idEntity);
                m_oDataProvider.AddParameter("@param2", EDataType.BigInt, 8, idEntitySH);

                m_oDataProvider.ExecuteQuery(sSql.ToString());
            } finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }
        /// <summary>
        /// Se desactivan los mapeos en la tabla por medio de el id de usuario.
        /// </summary>
        /// <param name="idWFUser"></param>
        public void DisableAllAutomaticRelationsByUser(int idWFUser)
        {
            IDataProvider m_oDataProvider = null;
            var sSql = new StringBuilder();

            try
            {
                m_oDataProvider = getDataProvider();
                // Only links with automaticMapping set are disabled, so links created by hand keep
                // their state. Rows are disabled, not deleted.
                sSql.Append(string.Format("UPDATE {0} SET disabled = 1", NameRelationStakeHolder));
                sSql.Append(" WHERE idUser = @param0 and autoMapping = 1");
                m_oDataProvider.AddParameter("@param0", EDataType.Int, 0, idWFUser);
                m_oDataProvider.ExecuteQuery(sSql.ToString());
            } finally
            {
                DisposeDataProvider(m_oDataProvider);
            }

        }

        /// <summary>
        /// Permite consultar la configuración de los usuarios asociados a los Stakeholders
        /// </summary>
        /// <returns></returns>
        public List<StakeholderAssociatedUser> GetStakeHolderAssociatedUser()
        {
            IDataProvider m_oDataProvider = null;

            try
            {
                m_oDataProvider = getDataProvider();
                // An empty filter returns every link, disabled ones included, as long as the
                // entity and the user rows both exist. The inner joins drop links whose entity or
                // user is missing.
                return this.GetAssociatedUsersByStakeholder(string.Empty, m_oDataProvider);

            } finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }

        /// <summary>
        /// Returns only the enabled links of one entity. An entity with no links gives an empty
        /// list, not null.
        /// </summary>
        public List<StakeholderAssociatedUser> GetAssociatedUsersByStakeholderId(int idEnt)
        {
            IDataProvider m_oDataProvider = null;

            try
            {
                m_oDataProvider = getDataProvider();

                m_oDataProvider.AddParameter("@param0", EDataType.Int, 0, idEnt);
                // The filter text is appended after the joins, so it must begin with its own WHERE
                // and may use the aliases rsh, en and us.
                return this.GetAssociatedUsersByStakeholder("where rsh.idEnt=@param0 and rsh.disabled = 0", m_oDataProvider);

            } finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }

        /// <summary>
        /// Gets the stakeholder associated user by stakeholder identifier.
        /// </summary>
        /// <param name="idStakeHolder">The identifier stake holder.</param>
        /// <param name="idEnt">Identifier of entity</param>
        /// <returns></returns>
        public StakeholderAssociatedUser GetStakeholderAssociatedUserByStakeholderId(long idStakeHolder, long idEnt)
        {
            IDataProvider m_oDataProvider = null;

            try
            {
                m_oDataProvider = getDataProvider();

                // If several users share this stakeholder and entity, only the first row is
                // returned, in whatever order the query yields. If none match, null is returned.
                string strFilter = "where rsh.idStakeHolder = @param0 and rsh.idEnt = @param1";
                m_oDataProvider.AddParameter("@param0", EDataType.BigInt, 8, idStakeHolder);
                m_oDataProvider.AddParameter("@param1", EDataType.BigInt, 8, idEnt);
                var result = this.GetAssociatedUsersByStakeholder(strFilter, m_oDataProvider);

                return result.FirstOrDefault();

            } finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }
        #endregion


        #endregion

        #region Funciones Privadas

        /// <summary>
        /// Obtiene el nombre de la tabla en donde se guarda la información
        /// de los usuarios asociados a los stake holders.
        /// </summary>
        /// <returns></returns>
        public string GetStakeHolderTableName()
        {
            // Lets callers build their own SQL against the same table this class writes to.
            return NameRelationStakeHolder;
        }

        /// <summary>
        /// Checks if relations exists between user, entity and taskauthorship.
        /// </summary>
        /// <param name="idWFUser">Workflow user id</param>
        /// <param name="idEntity">Entity id</param>
        /// <param name="autoMapping">Automatic mapping flag</param>
        /// <returns>The stakeholder id if exists; otherwise null</returns>
        public long? ExistStakeHolderMapping(int idWFUser, int idEntity, bool autoMapping)
        {
            IDataProvider dataProvider = null;
            var selectQuery = new StringBuilder();
            object result;
            try
            {
                dataProvider = getDataProvider();
                selectQuery.Append(string.Format("SELECT idStakeHolder FROM {0}", NameRelationStakeHolder));
                selectQuery.Append(" WHERE idUser = @param0 and idEnt = @param1");
                selectQuery.Append(" and autoMapping = @param2");
                dataProvider.AddParameter("@param0", EDataType.Int, 0, idWFUser);
                dataProvider.AddParameter("@param1", EDataType.Int, 0, idEntity);
                dataProvider.AddParameter("@param2", EDataType.Boolean, 0, autoMapping);
                // RunQueryScalar reads the first column of the first row. If several rows match,
                // only one stakeholder id is returned. No row gives null, which the caller reads
                // as "no mapping".
                result = dataProvider.RunQueryScalar(selectQuery.ToString());
                // The value is converted through its text so that any numeric column type maps to
                // a long. A DBNull would give an empty string and make Convert.ToInt64 throw.
                return result == null ? (long?)null : Convert.ToInt64(result.ToString());
            } finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Checks if relations exists between user, entity and taskauthorship.
        /// </summary>
        /// <param name="idWFUser">Workflow user id</param>
        /// <param name="idEntity">Entity id</param>
        /// <returns>The stakeholder id if exists; otherwise null</returns>
        public long? ExistStakeHolderMapping(int idWFUser, int idEntity)
        {
            IDataProvider dataProvider = null;
            var selectQuery = new StringBuilder();
            object result;
            try
            {
                dataProvider = getDataProvider();
                selectQuery.Append(string.Format("SELECT idStakeHolder FROM {0}", NameRelationStakeHolder));
                selectQuery.Append(" WHERE idUser = @param0 and idEnt = @param1");
                dataProvider.AddParameter("@param0", EDataType.Int, 0, idWFUser);
                dataProvider.AddParameter("@param1", EDataType.Int, 0, idEntity);
                result = dataProvider.RunQueryScalar(selectQuery.ToString());
                return result == null ? (long?)null : Convert.ToInt64(result.ToString());
            } finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        #endregion

        /// <summary>
        /// Action to disable assignment rule
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="idEnt"></param>
        public void DisableStakeHolder(int idUser, int idEnt)
        {
            // Sets the disabled flag on every link of this user and entity, whatever the
            // stakeholder.
            UpdateDisabledColumn(true, idUser, idEnt);
        }

        /// <summary>
        /// Action to enable assignment rule
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="idEnt"></param>
        public void EnableStakeHolder(int idUser, int idEnt)
        {
            UpdateDisabledColumn(false, idUser, idEnt);
        }

        #region HelperMethods

        /// <summary>
        /// Perform query to get relations between
        /// userstakeholders, entities and users (Task Authorship)
        /// </summary>
        /// <param name="filter">Receive a SearchCriteria.</param>
        /// <returns>Query result information</returns>
        private List<StakeholderAssociatedUser> GetAssociatedUsersByStakeholder(string filter, IDataProvider dataProvider)
        {
            // The filter is put into the SQL text as it stands. Callers must pass fixed text and
            // bind any values through the provider, as the public methods here do.
            var strQuery = string.Format(
                    "SELECT rsh.idUser, rsh.idEnt, rsh.idStakeHolder, rsh.disabled, en.entName, en.guidEnt, us.guidUser,en.entDisplayName" +
                    " FROM ENTITY en JOIN {0} rsh ON (en.idEnt = rsh.idEnt)" +
                    " JOIN WFUSER us ON us.idUser = rsh.idUser" +
                    " {1}", NameRelationStakeHolder, filter);

            var dataset = dataProvider.RunQuery(strQuery, "shAssociatedUser");

            // The table name given to RunQuery is the same one read back here. The two strings
            // must stay equal.
            return dataset.Tables["shAssociatedUser"].AsEnumerable().Select(row =>
            {
                // Guid.Parse throws if a guid column is null or badly formed, and that fails the
                // whole list. A DBNull display name is not null, so it becomes an empty string
                // through ToString, not through the fallback.
                return new StakeholderAssociatedUser(Convert.ToInt32(row["idUser"]),
                                                      Convert.ToInt32(row["idEnt"]),
                                                      Convert.ToInt64(row["idStakeHolder"]),
                                                      row["entName"].ToString(),
                                                      Guid.Parse(row["guidEnt"].ToString()),
                                                      Guid.Parse(row["guidUser"].ToString()),
                                                      Convert.ToBoolean(row["disabled"]),
                                                      row["entDisplayName"] != null ? row["entDisplayName"].ToString() : string.Empty);
            }).ToList();
        }

        /// <summary>
        /// Action to update disabled column
        /// </summary>
        /// <param name="disabled">the value to save</param>
        /// <param name="idUser">the user identificator</param>
        /// <param name="idEnt">the entity identificator</param>
        private void UpdateDisabledColumn(bool disabled, int idUser, int idEnt)
        {
            IDataProvider dataProvider = null;

            try
            {
                // This uses the table name as a literal instead of NameRelationStakeHolder. A
                // rename must change both places.
                const string selectQuery = "UPDATE BASTAKEHOLDERUSER SET disabled = @param0 WHERE idUser = @param1 AND idEnt = @param2";
                dataProvider = getDataProvider();
                dataProvider.AddParameter("@param0", EDataType.Boolean, 0, disabled);
                dataProvider.AddParameter("@param1", EDataType.Int, 0, idUser);
                dataProvider.AddParameter("@param2", EDataType.Int, 0, idEnt);
                dataProvider.ExecuteQuery(selectQuery);
            } finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        private IDataProvider getDataProvider()
        {
            // The configuration is read again every time a provider is made, so a change in the
            // provider is picked up on the next call.
            var configurationParams = _dataBaseConfigurationProvider.GetDatabaseConfiguration();
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(configurationParams);
        }

        /// <summary>
        /// A provider that is part of an open transaction is left open so the transaction can go
        /// on. It is then up to the owner of that transaction to dispose it.
        /// </summary>
        private void DisposeDataProvider(IDataProvider dataProvider)
        {
            if (dataProvider == null)
                return;

            if (!dataProvider.InTransaction)
            {
                dataProvider.Dispose();
            }
        }

        #endregion
    }
}
