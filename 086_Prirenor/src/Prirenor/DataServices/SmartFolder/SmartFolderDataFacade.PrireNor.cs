/*
 * Loads, creates, edits and deletes simple smart folders together with their filter rows and
 * allowed-user rows. Reads go through the persistence manager, while user full names and all
 * deletes run as raw SQL on a data provider. A definition bundles one folder with its filters and
 * allowed users; loading builds these bundles both for folders the user owns and for folders
 * shared with the user, and editing reconciles stored child rows against the incoming lists by
 * keeping listed ids and deleting the rest.
 */
using System.Collections.Generic;

using Vision.Persistence;
using Vision.DA;

using PrireNor.BusinessEntities.SmartFolders;
using System.ComponentModel;

namespace PrireNor.DataServices.SmartFolder
{
    public class SmartFolderDataFacade : BaseDataFacade
    {
        #region Constructor
        internal SmartFolderDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        { }
        #endregion

        #region Methods
        /// <summary>
        /// Method to get all user simple smart folders
        /// </summary>
        /// <param name="idUser">identify user</param>
        /// <returns>List of smartfolders</returns>
        public List<SmartFolderDefinition> GetUserSimpleSmartFolderDefinition(int idUser)
        {
            // Results are gathered in two passes: first folders whose IdUser is the given user,
            // then folders reached through allowed-user rows that name the user.
            List<SmartFolderDefinition> Definitions = new List<SmartFolderDefinition>();

            IDataProvider provider = Vision.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider(Vision.DA.CConfiguration.DefaultConfiguration);

            List<SimpleSmartFolder> simpleSmartFolders = _persistenceManager.Query<SimpleSmartFolder>(System.String.Format("IdUser = {0}", idUser));
            
            foreach (SimpleSmartFolder simpleSmartFolder in simpleSmartFolders)
            {
                List<SimpleSmartFolderFilter> filters = _persistenceManager.Query<SimpleSmartFolderFilter>(System.String.Format("IdSimpleSmartFolder = {0}", simpleSmartFolder.IdSimpleSmartFolder));
                Processes.ProcessesDataFacade processData = DataContext.GetCustomDataContext().Processes;                
                // The process name shown for the folder is the display name of the workflow class
                // it refers to, loaded by IdWFClass.
                simpleSmartFolder.ProcessName = _persistenceManager.Load<PrireNor.BusinessEntities.Processes.WorkflowClass>(simpleSmartFolder.IdWFClass).DisplayName;

                List<SimpleSmartFolderAllowedUser> allowedUsers = _persistenceManager.Query<SimpleSmartFolderAllowedUser>(System.String.Format("IdSimpleSmartFolder = {0}", simpleSmartFolder.IdSimpleSmartFolder));

                if (allowedUsers != null && allowedUsers.Count > 0)
                {
                    // Each allowed user's UserName is filled with the fullname from wfuser, one
                    // scalar query per user.
                    foreach (SimpleSmartFolderAllowedUser au in allowedUsers)
                    {
                        string query = string.Format("select fullname from wfuser where iduser = {0}", au.IdUser);
                        au.UserName = System.Convert.ToString(provider.RunQueryScalar(query));
                    }
                }

                Definitions.Add(new SmartFolderDefinition(simpleSmartFolder, filters, allowedUsers));
            }


            // Second pass: every allowed-user row naming this user leads to the folder it points
            // to, which is loaded with its own filters and full allowed-user list.
            List<SimpleSmartFolderAllowedUser> allowedUserss = _persistenceManager.Query<SimpleSmartFolderAllowedUser>(System.String.Format("IdUser = {0}", idUser));
            if (allowedUserss.Count > 0)
            {
                // The name query depends only on idUser, so it is built once outside the loop.
                string query = string.Format("select fullname from wfuser where iduser = {0}", idUser);

                foreach (SimpleSmartFolderAllowedUser ssf in allowedUserss)
                {
                    ssf.UserName = System.Convert.ToString(provider.RunQueryScalar(query));

                    SimpleSmartFolder simpleSmartFolder = _persistenceManager.Load<SimpleSmartFolder>(ssf.IdSimpleSmartFolder);
                    List<SimpleSmartFolderFilter> filters = _persistenceManager.Query<SimpleSmartFolderFilter>(System.String.Format("IdSimpleSmartFolder = {0}", ssf.IdSimpleSmartFolder));
                    List<SimpleSmartFolderAllowedUser> allowedUsers = _persistenceManager.Query<SimpleSmartFolderAllowedUser>(System.String.Format("IdSimpleSmartFolder = {0}", ssf.IdSimpleSmartFolder));

                    if (allowedUsers != null && allowedUsers.Count > 0)
                    {
                        foreach (SimpleSmartFolderAllowedUser au in allowedUsers)
                        {
                            var queryByUser = string.Format("select fullname from wfuser where iduser = {0}", au.IdUser);
                            au.UserName = System.Convert.ToString(provider.RunQueryScalar(queryByUser));
                        }
                    }

                    Definitions.Add(new SmartFolderDefinition(simpleSmartFolder, filters, allowedUsers));
                }
            }

            return Definitions;
        }

        /// <summary>
        /// The folder row is created before its filters and allowed users, the reverse of the order
        /// used when deleting. The filter list must not be null, while a null allowed-user list is
        /// skipped.
        /// </summary>
        public void CreateSmartFolderDefinition(SmartFolderDefinition smartFolderDefinition)
        {
            _persistenceManager.Create(smartFolderDefinition.SimpleSmartFolder);

            foreach (BusinessEntities.SmartFolders.SimpleSmartFolderFilter filter in smartFolderDefinition.SimpleSmartFolderFilter)
                _persistenceManager.Create(filter);

            if (smartFolderDefinition.SimpleSmartFolderAllowedUser != null)
                foreach (SimpleSmartFolderAllowedUser ssf in smartFolderDefinition.SimpleSmartFolderAllowedUser)
                    _persistenceManager.Create(ssf);
        }

        /// <summary>
        /// Removes a folder and its children by raw SQL, bypassing the persistence manager.
        /// </summary>
        public void DeleteSimpleSmartFolder(int idSimpleSmartFolder)
        {
            IDataProvider provider = Vision.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider(Vision.DA.CConfiguration.DefaultConfiguration);

            string query = string.Empty;
            // primero se eliminan los hijos, para no tener error de integridad
            query = string.Format("delete from BASIMPLESMARTFOLDERUSERSALLOW where IDSIMPLEFOLDER = {0}", idSimpleSmartFolder);
            provider.ExecuteQuery(query);
            query = string.Format("delete from BASIMPLESMARTFOLDERFILTERS where IDSIMPLEFOLDER = {0}", idSimpleSmartFolder);
            provider.ExecuteQuery(query);
            query = string.Format("delete from BASIMPLESMARTFOLDER where IDSIMPLEFOLDER = {0}", idSimpleSmartFolder);
            provider.ExecuteQuery(query);
        }

        public void EditSmartFolderDefinition(SmartFolderDefinition smartFolderDefinition)
        {
            IDataProvider provider = Vision.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider(Vision.DA.CConfiguration.DefaultConfiguration);

            string query = string.Empty;
            // The folder row itself is updated first; its IdSimpleSmartFolder then scopes both
            // delete queries below.
            _persistenceManager.Update(smartFolderDefinition.SimpleSmartFolder);

            // primero guarda los filtros nuevos y luego para los que antes no existian, borra los que se eliminaron a nivel de maqueta.
            string folderfilterids = string.Empty;
            SimpleSmartFolderFilter filter;
            // For each incoming filter, an id that loads nothing is created, an existing one is
            // updated unless flagged Delete, and both cases add the id to the keep list; existing
            // filters flagged Delete are left out so the delete below removes them.
            foreach (BusinessEntities.SmartFolders.SimpleSmartFolderFilter folderfilter in smartFolderDefinition.SimpleSmartFolderFilter)
            {
                filter = _persistenceManager.Load<SimpleSmartFolderFilter>(folderfilter.IdSimpleSmartFolderFilter);
                if (filter == null)
                {
                    _persistenceManager.Create(folderfilter);
                    folderfilterids += folderfilter.IdSimpleSmartFolderFilter + ",";
                }
                else if (!folderfilter.Delete)
                {
                    _persistenceManager.Update(folderfilter);
                    folderfilterids += folderfilter.IdSimpleSmartFolderFilter + ",";
                }
            }
            // If no filter was created or kept, the string is empty here and every filter of the
            // folder is deleted.
            folderfilterids = folderfilterids.TrimEnd(',');
            // Example: folder 3 with incoming filters 5 kept, 7 flagged Delete, and a new one
            // holding id 9 after Create gives the list 5,9, so the query deletes filters of folder
            // 3 whose id is not 5 or 9, removing 7 and any stored filter missing from the incoming
            // list.
            query = string.Format("delete from BASIMPLESMARTFOLDERFILTERS where IDSIMPLEFOLDER = {1}" + (folderfilterids.Length > 0 ? " AND IDSIMPLEFOLDERFILTER NOT IN ({0})" : ""), folderfilterids, smartFolderDefinition.SimpleSmartFolder.IdSimpleSmartFolder);
            provider.ExecuteQuery(query);
            //
            query = string.Empty;
            folderfilterids = string.Empty;
            SimpleSmartFolderAllowedUser allowedUser;
            // Unlike creation, the allowed-user list must not be null here; the same keep-list
            // logic runs on IdSimpleSmartFolderUsers, reusing the folderfilterids variable.
            foreach (SimpleSmartFolderAllowedUser allowed in smartFolderDefinition.SimpleSmartFolderAllowedUser)
            {
                allowedUser = _persistenceManager.Load<SimpleSmartFolderAllowedUser>(allowed.IdSimpleSmartFolderUsers);
                if (allowedUser == null)
                {
                    _persistenceManager.Create(allowed);
                    folderfilterids += allowed.IdSimpleSmartFolderUsers + ",";
                }
                else if (!allowed.Delete)
                {
                    _persistenceManager.Update(allowed);
                    folderfilterids += allowed.IdSimpleSmartFolderUsers + ",";
                }
            }
            // As with the filters, if no allowed user is kept or created, every allowed user of
            // the folder is deleted.
            folderfilterids = folderfilterids.TrimEnd(',');
            // Deletes the folder's allowed-user rows that were neither created nor kept above.
            query = string.Format("delete from BASIMPLESMARTFOLDERUSERSALLOW where IDSIMPLEFOLDER = {1}" + (folderfilterids.Length > 0 ? " AND IDSIMPLEFOLDERUSERS NOT IN ({0})" : ""), folderfilterids, smartFolderDefinition.SimpleSmartFolder.IdSimpleSmartFolder);
            provider.ExecuteQuery(query);
        }

        #endregion
    }
}
