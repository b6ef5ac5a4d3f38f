/*
 * Loads, creates, edits and deletes smart folder definitions, each made of a SimpleSmartFolder,
 * its filter rows and its allowed-user rows. Single entities go through the persistence manager,
 * while user full names and bulk deletes go through a data provider running SQL built from integer
 * ids. Reading gathers the folders a user owns, then those shared with the user, and wraps each in
 * a SmartFolderDefinition. Editing syncs the child rows: it creates or updates the ones sent, then
 * deletes in SQL the folder's rows that were not kept.
 */
using Prirenor.BusinessEntities.Processes;
using Prirenor.BusinessEntities.SmartFolders;
using Prirenor.DA;
using Prirenor.Persistence;
using System;
using System.Collections.Generic;

namespace Prirenor.DataServices.SmartFolder
{
    /// <summary>
    /// Data Facade Smart Folders
    /// </summary>
    public class SmartFolderDataFacade : BaseDataFacade
    {

        internal SmartFolderDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        /// <summary>
        /// Builds the list in two passes. The first takes the folders whose IdUser is this user.
        /// The second adds one entry for each allowed-user row naming this user, with the shared
        /// folder loaded by id. A folder matched in both passes is added twice.
        /// </summary>
        public List<SmartFolderDefinition> GetUserSimpleSmartFolderDefinition(int idUser)
        {
            // This provider serves only the scalar fullname lookups against wfuser below.
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            var virtualSmartFolder = new List<SmartFolderDefinition>();
            var simpleSmartFolders = _persistenceManager.Query<SimpleSmartFolder>(string.Format("IdUser = {0}", idUser));
            foreach (var simpleSmartFolder in simpleSmartFolders)
            {
                var simpleSmartFolderFilters = _persistenceManager.Query<SimpleSmartFolderFilter>(string.Format("IdSimpleSmartFolder = {0}", simpleSmartFolder.IdSimpleSmartFolder));
                var listProcesses = DataContext.GetCustomDataContext().Processes;
                // The display name is read straight from the loaded WorkflowClass, so the folder's
                // IdWFClass must match an existing class or this line throws.
                simpleSmartFolder.ProcessName = _persistenceManager.Load<WorkflowClass>(simpleSmartFolder.IdWFClass).DisplayName;
                var simpleSmartFolderUsers = _persistenceManager.Query<SimpleSmartFolderAllowedUser>(string.Format("IdSimpleSmartFolder = {0}", simpleSmartFolder.IdSimpleSmartFolder));
                if (simpleSmartFolderUsers != null && simpleSmartFolderUsers.Count > 0)
                {
                    foreach (SimpleSmartFolderAllowedUser simpleSmartFolderUser in simpleSmartFolderUsers)
                    {
                        // One scalar query runs per allowed user and fills UserName from that
                        // user's fullname.
                        string userSqlQuery = string.Format("select fullname from wfuser where iduser = {0}", simpleSmartFolderUser.IdUser);
                        simpleSmartFolderUser.UserName = Convert.ToString(dataProvider.RunQueryScalar(userSqlQuery));
                    }
                }
                virtualSmartFolder.Add(new SmartFolderDefinition(simpleSmartFolder, simpleSmartFolderFilters, simpleSmartFolderUsers));
            }
            List<SimpleSmartFolderAllowedUser> virtualSmartFolderUsers = _persistenceManager.Query<SimpleSmartFolderAllowedUser>(string.Format("IdUser = {0}", idUser));
            if (virtualSmartFolderUsers.Count > 0)
            {
                // The name query is built once because every row in this pass belongs to idUser,
                // but it still runs once per row.
                string userSqlQuery = string.Format("select fullname from wfuser where iduser = {0}", idUser);
                foreach (var virtualSmartFolderUser in virtualSmartFolderUsers) 
                {
                    virtualSmartFolderUser.UserName = Convert.ToString(dataProvider.RunQueryScalar(userSqlQuery));
                    // Unlike the first pass, ProcessName is not set on folders reached through
                    // sharing.
                    var mainSmartFolder = _persistenceManager.Load<SimpleSmartFolder>(virtualSmartFolderUser.IdSimpleSmartFolder);
                    var simpleSmartFolderFilters = _persistenceManager.Query<SimpleSmartFolderFilter>(string.Format("IdSimpleSmartFolder = {0}", virtualSmartFolderUser.IdSimpleSmartFolder));
                    var simpleSmartFolderUsers = _persistenceManager.Query<SimpleSmartFolderAllowedUser>(string.Format("IdSimpleSmartFolder = {0}", virtualSmartFolderUser.IdSimpleSmartFolder));
                    if (simpleSmartFolderUsers != null && simpleSmartFolderUsers.Count > 0)
                    {
                        foreach (SimpleSmartFolderAllowedUser simpleSmartFolderUser in simpleSmartFolderUsers)
                        {
                            string userSqlQuery2 = string.Format("select fullname from wfuser where iduser = {0}", simpleSmartFolderUser.IdUser);
                            simpleSmartFolderUser.UserName = Convert.ToString(dataProvider.RunQueryScalar(userSqlQuery2));
                        }
                    }
                    virtualSmartFolder.Add(new SmartFolderDefinition(mainSmartFolder, simpleSmartFolderFilters, simpleSmartFolderUsers));
                }
            }
            return virtualSmartFolder;
        }

        /// <summary>
        /// The folder row is created before its filters and allowed users. A null allowed-user list
        /// is skipped, but the filter list is iterated without a null check.
        /// </summary>
        public void CreateSmartFolderDefinition(SmartFolderDefinition smartFolderDefinition)
        {
            _persistenceManager.Create(smartFolderDefinition.SimpleSmartFolder);
            foreach (SimpleSmartFolderFilter simpleSmartFolderFilter in smartFolderDefinition.SimpleSmartFolderFilter)
            {
                _persistenceManager.Create(simpleSmartFolderFilter);
            }
            if (smartFolderDefinition.SimpleSmartFolderAllowedUser != null)
            {
                foreach (SimpleSmartFolderAllowedUser simpleSmartFolderUser in smartFolderDefinition.SimpleSmartFolderAllowedUser)
                {
                    _persistenceManager.Create(simpleSmartFolderUser);
                }
            }
        }

        /// <summary>
        /// Clears the allowed-user rows and the filter rows before the folder row itself, so no
        /// child row is left referring to a removed folder.
        /// </summary>
        public void DeleteSimpleSmartFolder(int idSimpleSmartFolder)
        {
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            string sql = string.Empty;
            sql = string.Format("delete from BASIMPLESMARTFOLDERUSERSALLOW where IDSIMPLEFOLDER = {0}", idSimpleSmartFolder);
            dataProvider.ExecuteQuery(sql);
            sql = string.Format("delete from BASIMPLESMARTFOLDERFILTERS where IDSIMPLEFOLDER = {0}", idSimpleSmartFolder);
            dataProvider.ExecuteQuery(sql);
            sql = string.Format("delete from BASIMPLESMARTFOLDER where IDSIMPLEFOLDER = {0}", idSimpleSmartFolder);
            dataProvider.ExecuteQuery(sql);
        }

        public void EditSmartFolderDefinition(SmartFolderDefinition smartFolderDefinition)
        {
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            string sqlQuery = string.Empty;
            // The folder row is updated first, and its children are synced after.
            _persistenceManager.Update(smartFolderDefinition.SimpleSmartFolder);
            string idsFilter = string.Empty;
            foreach (SimpleSmartFolderFilter simpleSmartFolderFilter in smartFolderDefinition.SimpleSmartFolderFilter)
            {
                // An entry counts as new when no row with its id loads. New rows are created, and
                // existing ones are updated unless their Delete flag is set; in both cases the id
                // joins the kept list. A flagged existing row is neither updated nor kept, so the
                // delete below removes it. Example: existing ids 4 and 7, with 7 flagged, give the
                // list "4,".
                if (_persistenceManager.Load<SimpleSmartFolderFilter>(simpleSmartFolderFilter.IdSimpleSmartFolderFilter) == null)
                {
                    _persistenceManager.Create(simpleSmartFolderFilter);
                    idsFilter += simpleSmartFolderFilter.IdSimpleSmartFolderFilter + ",";
                }
                else if (!simpleSmartFolderFilter.Delete)
                {
                    _persistenceManager.Update(simpleSmartFolderFilter);
                    idsFilter += simpleSmartFolderFilter.IdSimpleSmartFolderFilter + ",";
                }
            }
            // Drops the trailing comma, for example "4,7," becomes "4,7". If no id was collected,
            // the string stays empty.
            idsFilter = idsFilter.TrimEnd(',');
            // The delete is limited to this folder's id. It removes this folder's filter rows whose
            // id is not in the list, or all of them when the list is empty.
            sqlQuery = string.Format("delete from BASIMPLESMARTFOLDERFILTERS where IDSIMPLEFOLDER = {1}" + (idsFilter.Length > 0 ? " and IDSIMPLEFOLDERFILTER NOT IN ({0})" : string.Empty), idsFilter, smartFolderDefinition.SimpleSmartFolder.IdSimpleSmartFolder);
            dataProvider.ExecuteQuery(sqlQuery);
            sqlQuery = string.Empty;
            idsFilter = string.Empty;
            // Allowed users follow the same rules as filters, using IdSimpleSmartFolderUsers as
            // the id. Unlike CreateSmartFolderDefinition, this loop does not check the list for
            // null.
            foreach (SimpleSmartFolderAllowedUser simpleSmartFolderUser in smartFolderDefinition.SimpleSmartFolderAllowedUser)
            {
                if (_persistenceManager.Load<SimpleSmartFolderAllowedUser>(simpleSmartFolderUser.IdSimpleSmartFolderUsers) == null)
                {
                    _persistenceManager.Create(simpleSmartFolderUser);
                    idsFilter += simpleSmartFolderUser.IdSimpleSmartFolderUsers + ",";
                }
                else if (!simpleSmartFolderUser.Delete)
                {
                    _persistenceManager.Update(simpleSmartFolderUser);
                    idsFilter += simpleSmartFolderUser.IdSimpleSmartFolderUsers + ",";
                }
            }
            // Same trimming rule as for filters.
            idsFilter = idsFilter.TrimEnd(',');
            // As with filters, the delete covers this folder's allowed-user rows except the
            // listed ids.
            sqlQuery = string.Format("delete from BASIMPLESMARTFOLDERUSERSALLOW where IDSIMPLEFOLDER = {1}" + (idsFilter.Length > 0 ? " and IDSIMPLEFOLDERUSERS NOT IN ({0})" : string.Empty), idsFilter, smartFolderDefinition.SimpleSmartFolder.IdSimpleSmartFolder);
            dataProvider.ExecuteQuery(sqlQuery);
        }
    }
}
