/*
 * Turns a case-search HTTP request into a CaseQueryDefinition for the query engine. The director
 * calls the overrides in a fixed order. First the definition is created and the upper-cased list
 * of reserved request names is built. Then the request values are read into the private fields
 * with their defaults, and FillQueryDefinitionModel turns those fields into exact-search
 * conditions. Folder requests also forward every non-reserved request key as a filter, and the
 * favorites option resolves the user's favorite cases and favorite workflows into case ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using PrireNor.Defs;
using PrireNor.Defs.QueryEngine;
using PrireNor.Authentication;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using System.Data;
using PrireNor.Web.Services.Rest.Base.Util;
using PrireNor.BL.Item;
using PrireNor.Web.Services.Rest.QueryHandler.Util;
using PrireNor.WFES.Query.Facade;

namespace PrireNor.Web.Services.Rest.QueryHandler.Controller
{
    #region CasesQueryDefinitionBuilder

    class CasesQueryDefinitionBuilder : QueryDefinitionBuilder
    {
        #region Properties
        /// <summary>
        /// Either this flag or _isCustomFolderParam turns on folder mode in
        /// FillQueryDefinitionModel, where every non-reserved request key becomes a filter.
        /// </summary>
        private bool _isSmartFolderParam;
        public bool IsSmartFolderParam {
            get { return _isSmartFolderParam; }
            set { _isSmartFolderParam = value; }
        }

        private bool _isCustomFolderParam;
        public bool IsCustomFolderParam {
            get { return _isCustomFolderParam; }
            set { _isCustomFolderParam = value; }
        }

        private int _idWorkflow;
        public int IdWorkflow {
            get { return _idWorkflow; }
            set { _idWorkflow = value; }
        }

        /// <summary>
        /// Raw task state from the request; it is mapped through Util.GetStateName, and nothing is
        /// added when it is empty or the mapping returns an empty name.
        /// </summary>
        private string _taskState;
        public string TaskState {
            get { return _taskState; }
            set { _taskState = value; }
        }

        /// <summary>
        /// Defaults to true, which limits cases to the Running state; false asks for state ALL
        /// instead.
        /// </summary>
        private bool _active;
        public bool Active {
            get { return _active; }
            set { _active = value; }
        }

        private bool _bOnlyFavorites;
        public bool BOnlyFavorites
        {
            get { return _bOnlyFavorites; }
            set { _bOnlyFavorites = value; }
        }

        /// <summary>
        /// Defaults to true; only an explicit false adds the all-users condition.
        /// </summary>
        private bool _onlyUserCases;
        public bool OnlyUserCases
        {
            get { return _onlyUserCases; }
            set { _onlyUserCases = value; }
        }

        /// <summary>
        /// Empty by default, in which case no Case_RadNumber condition is added.
        /// </summary>
        private string _radNumber;
        public string RadNumber
        {
            get { return _radNumber; }
            set { _radNumber = value; }
        }
        #endregion Properties

        internal CasesQueryDefinitionBuilder(HttpContext context, CCredential credential)
            : base(context, credential)
        {
        }

        /// <summary>
        /// Builds the standard parameters list
        /// </summary>
        internal override void BuildStandardParameters()
        {
            // Names are stored upper-cased and request keys are upper-cased before the lookup, so
            // the match ignores letter case; in folder mode these are the only keys not forwarded
            // as filters.
            _standardParameters = new List<string>();
            _standardParameters.Add("isSmartFolder".ToUpper());
            _standardParameters.Add("isCustomFolder".ToUpper());
            _standardParameters.Add("h_action".ToUpper());
            _standardParameters.Add("page".ToUpper());
            _standardParameters.Add("pag".ToUpper());
            _standardParameters.Add("pageSize".ToUpper());
            _standardParameters.Add("h_PageSize".ToUpper());
            _standardParameters.Add("taskState".ToUpper());
            _standardParameters.Add("idWorkflow".ToUpper());
            _standardParameters.Add("tag".ToUpper());
            _standardParameters.Add("active".ToUpper());
            _standardParameters.Add("onlyFavorites".ToUpper());
            _standardParameters.Add("onlyUserCases".ToUpper());
            _standardParameters.Add("radNumber".ToUpper());
        }

        /// <summary>
        /// Building this objects
        /// </summary>
        internal override void BuildQueryDefinition()
        {
            // Created first because the base fill steps and FillQueryDefinitionModel all write
            // into this instance.
            _queryDefinition = new CaseQueryDefinition();
        }

        /// <summary>
        /// Gets the objects data
        /// </summary>
        internal override void ExtractDefinitionData()
        {
            // The base reads page, pageSize, filter and outputxpath; the case values follow with
            // these defaults: both folder flags false, idWorkflow 0, taskState and radNumber
            // empty, active true, onlyFavorites false, onlyUserCases true.
            base.ExtractDefinitionData();
            _isSmartFolderParam = _builderHelper.GetHttpValue("isSmartFolder", false, false).Value;
            _isCustomFolderParam = _builderHelper.GetHttpValue("isCustomFolder", false, false).Value;
            _idWorkflow = _builderHelper.GetHttpValue("idWorkflow", false, 0).Value;
            _taskState = _builderHelper.GetHttpValue("taskState", false, string.Empty);
            _active = _builderHelper.GetHttpValue("active", false, true).Value;
            _bOnlyFavorites = _builderHelper.GetHttpValue("onlyFavorites", false, false).Value;
            _onlyUserCases = _builderHelper.GetHttpValue("onlyUserCases", false, true).Value;
            _radNumber = _builderHelper.GetHttpValue("radNumber", false, string.Empty);
        }

        /// <summary>
        /// Sets the objects data
        /// </summary>
        internal override void FillQueryDefinitionModel()
        {
            // The base copies page and page size before any case condition is added.
            base.FillQueryDefinitionModel();
            // Cleared when a folder request carries I_processState, so the folder's own
            // process-state value takes the place of the Running/ALL case-state filter. Example:
            // isCustomFolder=true&I_processState=X&active=true adds I_processState=X and no
            // Case_State.
            bool modifyByFoldersFilters = true;
            if (_isSmartFolderParam || _isCustomFolderParam)
            {
                foreach (string param in _builderHelper.KeyValueList.Keys)
                {
                    // The key's value is forwarded as a string. I_processState is not in the
                    // reserved list, so it is forwarded here as well as clearing the flag below.
                    if (!_standardParameters.Contains(param.ToUpper()))
                        QueryDefinition.AddExactSearchParameter(param, _builderHelper.GetHttpValue(param, false, string.Empty));

                    if (param.ToUpper() == "I_processState".ToUpper())
                    {
                        modifyByFoldersFilters = false;
                    }
                }
              
            }

            // Outside folder mode this always runs, so a plain case search always carries a
            // Case_State condition: Running by default, ALL when active=false.
            if (modifyByFoldersFilters)
            {
                // Set active state
                if (_active)                
                    QueryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.Case_State, "Running");
                else                
                    QueryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.Case_State, "ALL");
                
            }

            // Set task state
            if (_taskState.Length > 0)
            {
                    Util.Util util = new Util.Util();
                    string stateName = util.GetStateName(_taskState);
                    // A task state that the mapping turns into an empty name adds no condition.
                    if (stateName.Length > 0)
                    {
                        QueryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentTask_State, stateName);
                    }
            }
            if (!_onlyUserCases)
            {
                QueryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentUser_AllUsers, true);
            }

            CItemWFBiz itemWfBiz = new CItemWFBiz();
            //SET a Workflow
            if (_idWorkflow > 0)
            {
                // A workflow id above zero filters by workflow class and also adds orden and
                // T_CreationDate with fixed values; zero or a negative id adds none of the three.
                QueryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.WFClass_Id, _idWorkflow.ToString());
                QueryDefinition.AddExactSearchParameter("orden", "CASCREATIONDATE");
                QueryDefinition.AddExactSearchParameter("T_CreationDate", "0");
            }

            //SET A RadicateNUmber

            if (_radNumber.Length > 0)
            {
                QueryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.Case_RadNumber, _radNumber);
            }

            if (_bOnlyFavorites)
            {
                //Get Favorite CAses
                FavoritesHandler.Facade.FavoritesHandlerFacade favoritesHandlerFacade = new FavoritesHandler.Facade.FavoritesHandlerFacade();
                // Favorites are looked up for _credential.UserId, so this branch dereferences the
                // credential.
                List<FavoritesHandler.Model.ValueObject.Favorites> lstFavorites = favoritesHandlerFacade.GetFavorites(Prirenor.BusinessEntities.TagsTypes.CASES, _credential.UserId);
                // With no favorites at all, the else branch adds Case_Id -1, so the favorites
                // filter still contributes a Case_Id condition rather than leaving cases
                // unfiltered by id.
                if (lstFavorites.Count > 0)
                {
                    List<int> lstIdCases = new List<int>();
                    List<int> lstIdWorkFlows = new List<int>();
                    foreach (FavoritesHandler.Model.ValueObject.Favorites favItem in lstFavorites)
                    {
                        if (favItem.Type == Web.Services.Rest.FavoritesHandler.Util.FavoritesTypes.CASES)
                        {
                            // Each favorited case adds its own Case_Id condition from the stored
                            // object id.
                            QueryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.Case_Id, favItem.IdObject);
                        }
                        else if (favItem.Type == Web.Services.Rest.FavoritesHandler.Util.FavoritesTypes.WFCLASS)
                        {
                            // A favorited workflow class is resolved from its stored guid to a
                            // numeric id and expanded into its cases below.
                            lstIdWorkFlows.Add(favoritesHandlerFacade.GetIdWfClassByGuid( favItem.IdObject));
                        }

                    }


                    if (lstIdWorkFlows.Count > 0)
                    {
                        // Each returned row's IDCASE column is parsed to an int and added as
                        // another Case_Id. Example: favorite workflows 4 and 7 returning rows with
                        // IDCASE 10 and 11 add Case_Id 10 and 11 alongside any directly favorited
                        // cases.
                        DataTable dCases = itemWfBiz.GetCaseByWorkFlows(_credential.UserId, lstIdWorkFlows);
                        if (dCases != null && dCases.Rows.Count > 0)
                        {
                            foreach (DataRow row in dCases.Rows)
                            {
                                lstIdCases.Add(Convert.ToInt32(row["IDCASE"].ToString()));
                            }
                        }
                        if (lstIdCases.Count > 0)
                        {
                            foreach (int idCase in lstIdCases)
                            {
                                QueryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.Case_Id, idCase);
                            }
                        }
                    }
                }
                else
                {
                    //Not Favorites
                    QueryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.Case_Id, "-1");
                }
            }
        }
    }
    #endregion CasesQueryDefinitionBuilder
}
