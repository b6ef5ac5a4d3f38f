using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Organization;
using Prirenor.Persistence;
using Prirenor.Persistence.Parameter;
using Prirenor.DA;
using Prirenor.DA.Defs;
using System.Data;

namespace Prirenor.DataServices.Organization
{
    /// <summary>
    /// Data facade for Organizations
    /// </summary>
    public sealed class OrganizationDataFacade : BaseDataFacade
    {
        internal OrganizationDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {

        }

        /// <summary>
        /// Get child positions for a position in an organization
        /// </summary>
        /// <param name="idOrg">Parent organization identifier</param>
        /// <param name="idParentPosition">Position parent identifier</param>
        /// <returns>List of positions</returns>
        public List<OrganizationPosition> GetChildPositions(int idOrg, int idParentPosition)
        {
            List<VisionParameter> Parameters;

            Parameters = new List<VisionParameter>();
            Parameters.Add(new VisionParameter("@idOrg", EDataType.Int, 0, idOrg));
            // The extra argument is true when idParentPosition is 0. This marks top-level
            // positions, which are matched by a 0 parent id.
            Parameters.Add(new VisionParameter("@idParentPosition", EDataType.Int, 0, (idParentPosition == 0), idParentPosition));

            return this._persistenceManager.Query<OrganizationPosition>("idOrganization = @idOrg AND idParentPosition = @idParentPosition", Parameters);
        }

        /// <summary>
        /// Gets a position by a filter
        /// </summary>
        /// <param name="query">Filter query</param>
        /// <returns>List of positions</returns>
        public List<OrganizationPosition> GetPosition(string query)
        {
            return this._persistenceManager.Query<OrganizationPosition>(query);
        }

        /// <summary>
        /// Gets positions by an organization id
        /// </summary>
        /// <param name="idOrg">organization id</param>
        /// <returns>Positions list</returns>
        public List<OrganizationPosition> GetPositionsByOrganizationId(int idOrg)
        {
            List<VisionParameter> Parameters = new List<VisionParameter>();
            Parameters.Add(new VisionParameter("@idOrg", EDataType.Int, 0, idOrg));
            return this._persistenceManager.Query<OrganizationPosition>("idOrganization = @idOrg", Parameters);
        }

        /// <summary>
        /// Gets the skills list
        /// </summary>
        /// <returns>Skill list</returns>
        public List<Skill> GetAllSkills()
        {
            return this._persistenceManager.Query<Skill>(String.Empty);
        }

        /// <summary>
        /// Gets the roles list
        /// </summary>
        /// <returns>Roles list</returns>
        public List<Role> GetAllRoles()
        {
            return this._persistenceManager.Query<Role>(String.Empty);
        }

        /// <summary>
        /// Gets the organizations list
        /// </summary>
        /// <returns>Organization List</returns>
        public List<BusinessEntities.Organization.Organization> GetAllOrganizations()
        {
            return this._persistenceManager.Query<BusinessEntities.Organization.Organization>(string.Empty);
        }

        /// <summary>
        /// Get the list of UserGroupUsers by userGroupId
        /// </summary>
        /// <param name="idUserGroup">User group Id</param>
        /// <returns>List of UserGroupUsers</returns>
        public List<UserGroupUser> GetUserGroupUsersByUserGroup(int idUserGroup)
        {
            var Parameters = new List<VisionParameter>();
            Parameters.Add(new VisionParameter("@idUserGroup", EDataType.Int, 0, idUserGroup));

            return this._persistenceManager.Query<UserGroupUser>("idUserGroup = @idUserGroup",Parameters);
        }

        /// <summary>
        /// Get the list of UserGroupUsers by userGroupId
        /// </summary>
        /// <param name="idUserGroup">User group Id</param>
        /// <returns>List of UserGroupUsers</returns>
        public List<UserGroupUser> GetUserGroupUsersByUserGroup(Guid idUserGroup)
        {
            List<VisionParameter> parameters = new List<VisionParameter> { new VisionParameter("@idUserGroup", EDataType.Guid, 0, idUserGroup) };

            return this._persistenceManager.Query<UserGroupUser>("idUserGroup = @idUserGroup", parameters);
        }

        /// <summary>
        /// Get metadata translations returns a dictionary with idBizagitable as key and a List of tuples with the item Id and metadata
        /// </summary>
        /// <returns>Only grids related to organization</returns>
        public Dictionary<int, List<Tuple<int, string>>> GetLocalizedUserProperties(string languageName)
        {
            // Dictionary with idPrirenorTable ki a list os tuples with:
            //    Key =  id Surrogagekey Metadata entity in situation
            //    Value= md Key (name of the element in metadata)
            var result = new Dictionary<int, List<Tuple<int, string>>>();

            var databaseFactory = CDatabaseFactory.getDatabaseFactory();
            IDataProvider conn = databaseFactory.createDataProvider();

            string sqlEntidad = "SELECT idPrirenorTable,idSurrogateKey,LGMETADATA.fieldName from LGMETADATA,LGMDDATA,LGLANGUAGE where idPrirenorTable IN (51,61,153,58 ) AND LGMDDATA.idLgMetadata=LGMETADATA.idLgMetadata AND LGLANGUAGE.idLgLanguage=LGMDDATA.idLgLanguage AND LGLANGUAGE.cultureName=@languageName ORDER BY 1";

            conn.AddParameter("@languageName", EDataType.VarChar, 0, languageName);
            DataSet dsLocMD = conn.RunQuery(sqlEntidad, "RESULT");
            // ORDER BY 1 groups rows by table id, and the order within each list follows the order
            // of the rows returned.
            foreach (DataRow currentRow in dsLocMD.Tables[0].Rows)
            {
                var key = string.Format("MD_{0}_{1}_{2}", currentRow["idPrirenorTable"], currentRow["fieldName"].ToString().ToUpper(), currentRow["idSurrogateKey"]);

                int idPrirenorTable = Convert.ToInt32(currentRow["idPrirenorTable"]);
                int idItem = Convert.ToInt32(currentRow["idSurrogateKey"]);
                if (result.ContainsKey(idPrirenorTable))
                {
                    var tuple = new Tuple<int, string>(idItem, key);
                    result[idPrirenorTable].Add(tuple);
                }
                else
                {
                    var list = new List<Tuple<int, string>>();
                    var tuple = new Tuple<int, string>(idItem, key);
                    list.Add(tuple);
                    result.Add(idPrirenorTable, list);
                }
            }

            return result;
        }
    }
}
