/*
 * Builds an EntityQueryDefinition for the entity whose id arrives in the h_idEnt request value. It
 * relies on the base class for paging, the dynamic filter, output columns and sorting, and adds
 * only the id column to the results.
 */
using System;
using System.Collections.Generic;
using System.Web;
using PrireNor.Defs;
using PrireNor.Defs.QueryEngine;
using PrireNor.Authentication;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Services.Rest.Base.Util;
using PrireNor.WFES.Query.Facade;

namespace PrireNor.Web.Services.Rest.QueryHandler.Controller
{
    /// <summary>
    /// Specific class to build the query definition for an entity
    /// </summary>
    class EntityQueryDefinitionBuilder : QueryDefinitionBuilder
    {
        #region Properties

        private int _idEntity;
        public int IdEntity
        {
            get { return _idEntity; }
            set { _idEntity = value; }
        }

        #endregion

        internal EntityQueryDefinitionBuilder(HttpContext context, CCredential credential)
            : base(context, credential)
        {
        }

        /// <summary>
        /// Builds the standard parameters list
        /// </summary>
        internal override void BuildStandardParameters()
        {
            _standardParameters = new List<string>();
            _standardParameters.Add("h_action".ToUpper());
            _standardParameters.Add("page".ToUpper());
            _standardParameters.Add("pag".ToUpper());
            _standardParameters.Add("pageSize".ToUpper());
            _standardParameters.Add("h_PageSize".ToUpper());
        }

        /// <summary>
        /// Building this objects
        /// </summary>
        internal override void BuildQueryDefinition()
        {
            // The director runs this step first, so the entity id is read here rather than in
            // ExtractDefinitionData; the value goes through Convert.ToInt32 with a default of 0.
            _idEntity = Convert.ToInt32(_builderHelper.GetHttpValue("h_idEnt", true, 0));
            _queryDefinition = new EntityQueryDefinition(_idEntity);
        }

        /// <summary>
        /// Sets the objects data
        /// </summary>
        internal override void FillQueryDefinitionModel()
        {
            base.FillQueryDefinitionModel();
            // Added after paging is copied and before the director adds any outputxpath columns.
            _queryDefinition.AddOutputXPaths("id");
        }
    }
}
