/*
 * Serves the smart folder REST calls using three helpers: the injected work portal service, a
 * SmartFolderHandlerAssembler that shapes results into value objects, and the SmartFolders data
 * facade of DataContext for simple folders defined in JSON. Each folder listing fetches a list for
 * the user or for a case, then passes it to the same assembler method with different flags and
 * ids. Saving a custom folder either loads an existing folder or creates a new one, then sets its
 * name, owner and parent before saving. The simple folder methods return false when storage
 * throws.
 */
using System.Collections;
using System.Collections.Generic;
using Prirenor.BusinessEntities.SmartFolders;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DataServices;
using Prirenor.DataServices.SmartFolder;
using PrireNor.Defs;
using PrireNor.UI.AJAX.Action.WorkPortal;
using PrireNor.Web.Services.Rest.SmartFoldersHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.SmartFoldersHandler.Util;
using PrireNor.WorkPortal;
using PrireNor.WorkPortal.ValueObject;
using Prirenor.Injection.Attributes;

namespace PrireNor.Web.Services.Rest.SmartFoldersHandler.Facade
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class SmartFoldersHandlerFacade : ISmartFoldersHandlerFacade
    {

        #region Properties
        /// <summary>
        /// Set through the constructor and used for every work portal query and folder save except
        /// DeleteCaseFromFolder.
        /// </summary>
        private IBLWorkPortal _workPortalFacade;
        private SmartFolderHandlerAssembler _voAssembler;
        #endregion

        #region Constructor

        private IBLWorkPortal WorkPortalFacade
        {
            get { return _workPortalFacade; }
        }

        public SmartFoldersHandlerFacade(IBLWorkPortal workPortalFacade)
        {
            _workPortalFacade = workPortalFacade;
            _voAssembler = new SmartFolderHandlerAssembler();
        }

        #endregion

        #region Methods

        public List<SmartFolderVO> GetUserSmartFolders(ICredential credential)
        {
            // Lists saved queries and passes true, -1, -1 to the assembler. The folder methods
            // below pass false instead, along with a folder id and either 0 or a case id.
            ArrayList queries = WorkPortalFacade.GetWPQueries(credential.UserId);
            return _voAssembler.GetUserSmartFolders(queries, WorkPortalFacade, credential.UserId, credential.UserName, true, -1, -1);
        }

        public SmartFoldersRemoveResult RemoveSmartFolder(ICredential credential, int idSmartFolder, int idUser)
        {
            // The idUser argument is always replaced by the credential's user id, so the value
            // passed in is never used.
            idUser = credential.UserId;
            string errorMessage = "";
            // The work portal's error text comes back through the out parameter and is returned as
            // Message next to the success flag.
            bool deleteResult = RemoveSmartFolderAction.DeleteWPSmartFolder(idSmartFolder, idUser, _workPortalFacade, out errorMessage);

            SmartFoldersRemoveResult result = new SmartFoldersRemoveResult()
            {
                Done = deleteResult,
                IdSmartFolder = idSmartFolder,
                Message = errorMessage
            };

            return result;
        }

        public List<SmartFolderVO> GetUserFolders(ICredential credential, int idFolder)
        {
            ArrayList queries = WorkPortalFacade.GetWPFolders(credential.UserId);
            return _voAssembler.GetUserSmartFolders(queries, WorkPortalFacade, credential.UserId, credential.UserName, false, idFolder, 0);
        }

        public List<SmartFolderVO> GetFoldersByCase(ICredential credential, int idCase, int idFolder)
        {
            // Folders are looked up by case alone; the user id and name are passed only to the
            // assembler.
            ArrayList queries = WorkPortalFacade.GetWPFoldersByCase(idCase);
            return _voAssembler.GetUserSmartFolders(queries, WorkPortalFacade, credential.UserId, credential.UserName, false, idFolder, idCase);
        }

        public bool SaveUpdateCustomFolder(ICredential credential, int idFolder, int idParentFolder, string Name)
        {
            // An idFolder of -1 starts a new folder, and any other id loads the existing one.
            WPFolderTO folder = GetWPFolder(idFolder, idParentFolder);
            // A null or empty name leaves the loaded name as it is, or leaves a new folder without
            // a name.
            if (Name != null && Name.Length > 0)
            {
                folder.setName(Name);
            }
            folder.setIdUser(credential.UserId);

            // Only a positive parent id is applied here; a new folder already got idParentFolder
            // in GetWPFolder, even when it is zero or negative.
            if (idParentFolder > 0)
            {
                folder.setIdParent(idParentFolder);
            }
            WorkPortalFacade.SaveWPFolder(folder);
            // Always returns true; an error from SaveWPFolder propagates as an exception.
            return true;
        }

        public bool DeleteCaseFromFolder(int idFolder, int idCase)
        {
            // Uses a new CWorkPortalQueryManager rather than the injected work portal service.
            return new CWorkPortalQueryManager().DeleteWPFolderCase(idFolder, idCase);
        }

        public List<SmartFolderDefinition> GetSimpleSmartFolder(ICredential credential)
        {
            int currentUserId = credential.UserId;
            return DataContext.GetCustomDataContext().SmartFolders.GetUserSimpleSmartFolderDefinition(currentUserId);
        }
        public bool SaveSimpleFolder(string json)
        {
            // The JSON is parsed outside the try, so a parsing error propagates while a storage
            // error becomes false. UpdateSimpleFolder passes true here instead of false.
            SmartFolderDefinition smartFolder = _voAssembler.GetSmartFolderDefinition(json, false);
            SmartFolderDataFacade smartFolderFacade = DataContext.GetCustomDataContext().SmartFolders;
            try
            {
                smartFolderFacade.CreateSmartFolderDefinition(smartFolder);

            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }
        public bool UpdateSimpleFolder(string json)
        {
            SmartFolderDefinition smartFolder = _voAssembler.GetSmartFolderDefinition(json, true);
            SmartFolderDataFacade smartFolderFacade = DataContext.GetCustomDataContext().SmartFolders;
            try
            {
                smartFolderFacade.EditSmartFolderDefinition(smartFolder);

            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }
        public bool DeleteSimpleFolder(int idSimpleSmartFolder)
        {
            SmartFolderDataFacade smartFolderFacade = DataContext.GetCustomDataContext().SmartFolders;
            try
            {
                smartFolderFacade.DeleteSimpleSmartFolder(idSimpleSmartFolder);

            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region  Private Methods
        private WPFolderTO GetWPFolder(int idFolder, int idParentFolder)
        {
            WPFolderTO folder = null;
            if (idFolder == -1)
            {
                folder = new WPFolderTO();
                folder.setIdParent(idParentFolder);
            }
            else
            {
                // The cast requires GetWPFolderInfo to return a WPFolderTO; any other object
                // throws InvalidCastException.
                folder = (WPFolderTO)WorkPortalFacade.GetWPFolderInfo(idFolder);
            }
            return folder;
        }

        #endregion
    }
}
