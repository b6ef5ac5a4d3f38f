using Prirenor.MD.BusinessEntities.Security;
namespace PrireNor.Web.Services.Rest.ApplicationHandler.Facade
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
    using Prirenor.BusinessEntities;
    using Prirenor.Injection.Attributes;
    using Prirenor.Metadata.Authorization;

    using Defs;
    using Model;
    using Defs.WFES;
    using Authentication;
    using Model.ValueObject;
    using PrireNor.WFES.ProcessEngine;
    using PrireNor.WFES;

    #endregion 

    /// <summary>
    /// Implementation's logic of a set of methods that retrieves all the information required to build a tree of all the workflows and applications
    /// defined in PrireNor, also includes methods to retrieve baisc information of the applications.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class ApplicationHandlerFacade : IApplicationHandlerFacade
    {
        #region Properties

        private readonly IBLAuthorization _authorizationFacade;

        private IBLAuthorization AuthorizationFacade
        {
            get { return _authorizationFacade; }
        }

        private readonly IProcessEngineManager _processEngineManager;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationHandlerFacade"/> class
        /// </summary>
        /// <param name="authorizationFacade"></param>
        /// <param name="processEngineManager"></param>
        public ApplicationHandlerFacade(IBLAuthorization authorizationFacade,
            IProcessEngineManager processEngineManager)
        {
            _authorizationFacade = authorizationFacade;
            _processEngineManager = processEngineManager;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets all the applications authorized for a specific user
        /// </summary>
        /// <param name="credential"></param>
        /// <returns>List with all authorized Workflow applications</returns>
        public List<CApplicationVO> GetApplications(ICredential credential)
        {
            return AuthorizationFacade.GetUserAuthorizedApplications(credential, false);
        }

        /// <summary>
        /// Retrieves a hierarchical structure that represents all the categories inside a workflow application and the processes inside them
        /// </summary>
        /// <param name="credential">Credentials of the user</param>
        /// <param name="idApp">Id of the application</param>
        /// <param name="idCategory">Id of the category</param>
        /// <param name="onlyProcess"></param>
        /// <returns></returns>
        public CategoriesData GetProcessesTree(
            ICredential credential,
            int idApp,
            int idCategory,
            bool onlyProcess,
            bool filterStartEvent,
            AuthorizationObjectType authObjectType)
        {
            CategoriesData data = new ApplicationHandler.Model.CategoriesData();

            // ApplicationInfoVO does not override equality, so each key is a distinct instance and
            // the dictionary keeps one entry per object created in the loop.
            var _categoryInfos = new Dictionary<ApplicationInfoVO, List<TreeCategory>>();

            List<CApplicationVO> objectList = GetApplications(credential);

            foreach (var item in objectList)
            {
                if (idApp <= 0 || item.Id == idApp)
                {
                    // The sprite url and position are the same fixed values for every application,
                    // so the client cannot tell applications apart by icon.
                    var category = new ApplicationInfoVO(item.Id, item.DisplayName, "imagen.png", "0px 0px");
                    List<TreeCategory> arrCategories = new List<TreeCategory>();

                    List<CategoryInfo> categoryInfoList = this.GetCategoryInfoList(credential, item.Id, idCategory, onlyProcess, filterStartEvent, authObjectType);

                    // With exactly one category that is not a process, the tree restarts one level
                    // down so the user is not shown a lone folder to open.
                    if (categoryInfoList.Count == 1)
                    {
                        // This descent happens only when the caller chose an application, only one
                        // application is authorized, or a category was already chosen. It returns
                        // at once and drops the other applications gathered so far.
                        if (idApp > 0 || objectList.Count == 1 || idCategory > 0)
                            if (categoryInfoList[0].IsWfClass == false)
                                return GetProcessesTree(credential, idApp, categoryInfoList[0].IdCategory, onlyProcess, filterStartEvent, authObjectType);
                    }

                    foreach (CategoryInfo item2 in categoryInfoList)
                    {
                        // When onlyProcess is set, plain categories are left out here even though
                        // GetCategoryInfoList kept them for having children.
                        if (!onlyProcess || item2.IsWfClass)
                        {
                            arrCategories.Add(new TreeCategory(item2, null));
                        }
                    }

                    // Applications with nothing to show are left out of the tree, so an empty
                    // result means no process the user may see.
                    if (arrCategories.Count > 0)
                    {
                        _categoryInfos.Add(category, arrCategories);
                    }
                }
            }

            data.ProcessTree = _categoryInfos;

            // Grouping by application is shown only when more than one application has entries and
            // no category was chosen.
            if (data.ProcessTree.Count == 1)
                data.GroupByApplication = false;
            else
                data.GroupByApplication = (idCategory > 0) ? false : true;

            data.ParentCategory = idCategory;

            return data;
        }

        /// <summary>
        /// Get the processes authorized for a specific user and application
        /// </summary>
        /// <param name="credential">Credetials of the user</param>
        /// <param name="idApplication"></param>
        public List<CWorkflowClassVO> GetApplicationProcesses(ICredential credential, int idApplication)
        {
            return AuthorizationFacade.GetWfClassAuthorized(idApplication, credential);
        }

        /// <summary>
        /// Get a detailed information of the categories under a parent category, the processes inside them and
        /// metadata required by the UI for rendering purposes.
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="idApp"></param>
        /// <param name="idParentCategory"></param>
        /// <param name="onlyProcess"></param>
        /// <returns></returns>
        private List<CategoryInfo> GetCategoryInfoList(ICredential credential, int idApp, int idParentCategory, bool onlyProcess, bool filterStartEvent, AuthorizationObjectType authObjectType)
        {
            List<CategoryInfo> res = new List<CategoryInfo>();

            List<CCategoryVO> categories = GetCategories(credential, idApp, idParentCategory, onlyProcess, filterStartEvent, authObjectType);

            if (categories != null)
            {
                foreach (CCategoryVO item in categories)
                {

                    CategoryInfo categoryInfo = new CategoryInfo(
                        item.Id, 
                        item.DisplayName, 
                        item.IsWFClass || item.IsAdhocProcess, 
                        item.Description,
                        false,
                        item.IdWorkFlow);

                    if (item.IsWFClass)
                    {
                        // HasOfflineForm was passed as false to the constructor and is set here
                        // only for workflow classes.
                        categoryInfo.HasOfflineForm = HasOffLineForm(item.Id);

                        CProcessDefinition process = CProcessDefinitionManager.getProcessDefinition((CCredential)credential, item.Id); 

                        // Convert.ToInt32 gives 0 for a null value and throws if the value cannot
                        // be read as a number.
                        categoryInfo.RenderVersion = Convert.ToInt32(process.FormsRenderVersion);
                    }

                    // This asks for the children of every item, processes included, so each
                    // category costs one more call to the authorization facade.
                    List<CCategoryVO> categoriesChild = GetCategories(credential, idApp, item.Id, onlyProcess, filterStartEvent, authObjectType);

                    // A category is kept only if it has at least one child the user may see;
                    // processes are always kept.
                    if (item.IsWFClass || item.IsAdhocProcess || categoriesChild.Count > 0)
                        res.Add(categoryInfo);
                }
            }

            return res;
        }

        /// <summary>
        /// Get the categories
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="idApplication"></param>
        /// <param name="idParentCategory"></param>
        /// <param name="onlyProcess"></param>
        /// <returns></returns>
        private List<CCategoryVO> GetCategories(
            ICredential credential,
            int idApplication,
            int idParentCategory,
            bool onlyProcess,
            bool filterStartEvent,
            AuthorizationObjectType authObjectType)
        {

            // Categories are returned when the user holds any of the Create, Read or Execute
            // permissions on them.
            return AuthorizationFacade.GetUserCategories(
                credential, 
                idApplication, 
                idParentCategory, 
                onlyProcess,
                filterStartEvent, 
                AuthorizationPermissionType.Create | AuthorizationPermissionType.ViewData | AuthorizationPermissionType.Use,
                authObjectType);
        }


        /// <summary>
        /// Has off line form
        /// </summary>
        /// <param name="idWfClass"></param>
        /// <returns></returns>
        private bool HasOffLineForm(int idWfClass)
        {
            return _processEngineManager.HasOfflineForm(idWfClass);
        }


        #endregion
    }
}
