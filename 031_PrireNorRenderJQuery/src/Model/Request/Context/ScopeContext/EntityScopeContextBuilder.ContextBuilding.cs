using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.EntityManager;
using PrireNor.PAL;
using PrireNor.Render.JQuery.ExceptionManagement;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.Request.Context.ScopeContext
{
    /// <summary>
    /// Build an Entity scope Context
    /// </summary>
    public partial class EntityScopeContextBuilder : AbstractScopeContextBuilder
    {
        private IScopeManager scopeManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityScopeContextBuilder"/> class.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="previousContext">The previous context.</param>
        /// <param name="contextValues">The context values.</param>
        public EntityScopeContextBuilder(Actions action, ScopeContext previousContext,
            Dictionary<string, object> contextValues) :
            base(action, previousContext, contextValues)
        {
            ScopeContext = new EntityScopeContext();
        }

        /// <summary>
        /// Build this instance.
        /// </summary>
        public override void Build()
        {
            string h_action = (_contextValues["h_action"] ?? "").ToString().ToUpper();
            var context = ScopeContext as EntityScopeContext;


            /// Copy from the previous context
            if (PreviousScopeContext != null)
            {
                if (PreviousScopeContext as EntityScopeContext != null)
                {
                    context.IdEntity = (PreviousScopeContext as EntityScopeContext).IdEntity;
                    context.SurrogateKey = (PreviousScopeContext as EntityScopeContext).SurrogateKey;
                    context.GuidEntity = (PreviousScopeContext as EntityScopeContext).GuidEntity;
                    context.LoadFormAction = (PreviousScopeContext as EntityScopeContext).LoadFormAction;

                    // Checks if the entity of the Model is not the same from the previous context
                    if (_contextValues.ContainsKey("h_guidentity"))
                    {
                        var guidEntity = Guid.Parse(Convert.ToString(_contextValues["h_guidentity"]));
                        var idEntity = CEntityManager.GetEntityIdFromGuid(guidEntity);

                        if (context.IdEntity != idEntity)
                        {
                            context.GuidEntity = guidEntity;
                            context.IdEntity = idEntity;
                        }
                        else
                        {
                            // We also copy the scope from the process when the id_entity are the same
                            context.CurrentScope = (PreviousScopeContext as EntityScopeContext).CurrentScope;
                        }
                    }
                    else
                    {
                        // We also copy the scope from the process
                        context.CurrentScope = (PreviousScopeContext as EntityScopeContext).CurrentScope;
                    }
                }
            }
            else // Start from scratch (without any previousScope Context)
            {
                // If there is a Scope, get the current one
                if (_contextValues.ContainsKey("h_idstartscope"))
                {
                    context.CurrentScope = scopeManager.getScope(Convert.ToInt32(_contextValues["h_idstartscope"]));
                }
            }

            // If we are working with a entity scope. This will override the data from the previous context
            // Get the Entity Name
            if (_contextValues.ContainsKey("h_guidentity"))
            {
                context.GuidEntity = Guid.Parse(Convert.ToString(_contextValues["h_guidentity"]));
                context.IdEntity = CEntityManager.GetEntityIdFromGuid(context.GuidEntity);
            }
            else if (_contextValues.ContainsKey("h_renderControl"))
            {
                var control = (Controls.BasicControl)_contextValues["h_renderControl"];
                // If Guid is empty, search
                if (control.XmlDefinition.SearchForms != null && control.XmlDefinition.SearchForms.Entity != null)
                {
                    _contextValues.Add("h_guidentity", control.XmlDefinition.SearchForms.Entity);
                    context.GuidEntity = Guid.Parse(control.XmlDefinition.SearchForms.Entity);
                    context.IdEntity = CEntityManager.GetEntityIdFromGuid(context.GuidEntity);
                }
            }

            // Get the surrogate key
            if (_contextValues.ContainsKey("h_surrogatekey"))
            {
                context.SurrogateKey = Convert.ToInt32(_contextValues["h_surrogatekey"]);
            }


            // Search in xpath for old data (support the old Prirenor architecture)
            if (context.CurrentScope == null)
            {

                // Trust properties
                if (h_action == "LOADUSERADMINFORM" || h_action == "LOADUSERPREFERENCESFORM" || h_action == "SAVEUSER"
                    || h_action == "SAVEUSERPREFERENCES" || h_action.Contains("SAVEUSERIMAGE"))
                {
                    var entity = CEntityManager.GetEntity("WFUSER");
                    context.IdEntity = entity.Id;
                    context.GuidEntity = entity.GuidEnt;

                    if (h_action == "LOADUSERPREFERENCESFORM")
                    {
                        var credential = (PrireNor.Authentication.CCredential)PrireNor.Cache.CCacheManager.OperationCache.PeekState("CURRENT_CREDENTIAL");
                        if (credential != null)
                        {
                            context.SurrogateKey = credential.UserId;
                        }
                    }
                    else if (_contextValues.ContainsKey("h_xpathcontext"))
                    {
                        context.SurrogateKey = Convert.ToInt32(GetWfUserContextBaseEntityList(entity)[0].id);
                    }

                    if (h_action == "LOADUSERADMINFORM" || h_action == "LOADUSERPREFERENCESFORM")
                    {
                        context.LoadFormAction = h_action;
                    }
                }
            }


            // Check if there is a previous case but we do not know it is related to this case

            int? idCase = null;

            if (_contextValues.ContainsKey("h_idcase"))
            {
                idCase = Convert.ToInt32(_contextValues["h_idcase"].ToString());
            }


            long? idWorkItem = null;

            if (_contextValues.ContainsKey("h_idworkitem"))
            {
                idWorkItem = Convert.ToInt64(_contextValues["h_idworkitem"].ToString());
            }


            if (context.CurrentScope == null && h_action != "QUERYFORM")
            {
                if (idWorkItem != null && idCase != null)
                {
                    // if the application doesn't have a previous scopy for this case
                    var workitem = Facade.WFEFacade.GetInstance().GetWorkItemWithoutAuthorization(idCase.Value, idWorkItem.Value);
                    long idScopeable = PrireNor.WFES.ProcessEngine.PlanBoard.ScopeableFactory.GetScopeable(workitem.Process, workitem).Id;
                    context.CurrentScope = scopeManager.CreateAdminScope(context.GuidEntity, context.SurrogateKey, idScopeable);
                }
                else
                {
                    context.CurrentScope = scopeManager.createAdminScope(context.GuidEntity, context.SurrogateKey);
                }

                // Do a checkpoint on the first time it is rendered
                context.CurrentScope.checkPoint();
            }
        }
    }
}
