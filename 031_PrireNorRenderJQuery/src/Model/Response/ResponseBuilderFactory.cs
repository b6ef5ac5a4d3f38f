/*
 * Chooses the concrete response builder for a request. Any validation message takes priority over
 * the requested action. Otherwise the action, and for some actions the type of the current scope
 * context, selects the builder, and an unlisted action throws.
 */
using System.Collections.Generic;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Model.Response.Ajax;

namespace PrireNor.Render.JQuery.Model.Response
{
    public class ResponseBuilderFactory
    {
        private static RenderTrace _log = new RenderTrace(typeof(ResponseBuilderFactory));

        /// <summary>
        /// Obtiene el Builder apropiado:
        /// Validaciones
        /// Acciones
        /// Formularios:
        /// BPM
        /// Caso
        /// Entidad
        /// </summary>
        /// <param name="requestInfo"></param>
        /// <param name="validationMessages"></param>
        /// <param name="showValidationMessagesAsAlert"></param>
        /// <returns></returns>
        public static AbstractResponseBuilder GetResponseBuilder(RequestInfo requestInfo, List<string> validationMessages, bool showValidationMessagesAsAlert = false)
        {
            _log.LogParameters("GetResponseBuilder", requestInfo);

            AbstractResponseBuilder responseBilder = null;

            //Valida si hay errores de validación
            if (validationMessages.Count > 0)
            {
                // Any message at all produces a validation response, whatever the action;
                // showValidationMessagesAsAlert is used only here.
                responseBilder = new ValidationResponseBuilder(requestInfo, validationMessages, showValidationMessagesAsAlert);
            }
            else
            {
                //Acciones
                switch (requestInfo.Action)
                {
                    // These data-changing actions share one rule: a case or start scope gets an
                    // ActionResponseBuilder, and every other scope gets a
                    // ProcessEntityResponseBuilder.
                    case Actions.NEWCASE:
                    case Actions.NEXT:
                    case Actions.SAVE:
                    case Actions.BACK:
                    case Actions.ADDRELATION:
                    case Actions.ADDRELATIONWITHDATA:
                    case Actions.REMOVERELATION:
                    case Actions.SAVERELATION:
                    case Actions.ROLLBACK:
                    case Actions.EDITRELATION:
                    case Actions.SUBMITONCHANGE:
                    case Actions.SAVEUSER:
                    case Actions.UPDATELETTER:
                    case Actions.SAVEFILE:
                    case Actions.SAVEUSERIMAGE:
                    case Actions.DELETEUSERIMAGE:
                    case Actions.SUBMITDATA:
                    case Actions.EXECUTERULE:
                    case Actions.EXECUTEINTERFACE:
                    case Actions.EXECUTEPIPELINE:
                    case Actions.EXECUTESAP:
                    case Actions.EXECUTESAPCLOUD:
                    case Actions.CREATENEWCASE:
                    case Actions.EXECUTECONNECTOR:
                    case Actions.SAVEFORMLINKRELATION:
                    case Actions.COMMIT:
                    case Actions.CHECKPOINT:
                    case Actions.SAVEUSERPREFERENCES:
                    case Actions.NEXTWITHOUTVALIDATIONS:
                    case Actions.TRYSAVE:
                    case Actions.TRYNEXT:
                        if (requestInfo.RequestContext.CurrentScopeContext is CaseScopeContext ||
                            requestInfo.RequestContext.CurrentScopeContext is StartScopeContext)
                        {
                            responseBilder = new ActionResponseBuilder(requestInfo);
                        }
                        else //EntityResponseContext
                        {
                            responseBilder = new ProcessEntityResponseBuilder(requestInfo);
                        }
                        break;

                    //Formularios
                    case Actions.LOADFORM:
                    // Form loads depend on the scope type: case scopes go to the form factory,
                    // entity scopes go to the user-preferences or entity form factory, and start
                    // scopes go to InitialFormResponseBuilder.
                    case Actions.REFRESH:
                        //BPM
                        if (requestInfo.RequestContext.CurrentScopeContext is CaseScopeContext)
                        {
                            responseBilder = FormResponseBuilderFactory.GetFormResponseBuilder(requestInfo);
                        }
                        else if (requestInfo.RequestContext.CurrentScopeContext is EntityScopeContext)
                        {
                            EntityScopeContext entityScopeContext = requestInfo.RequestContext.CurrentScopeContext as EntityScopeContext;

                            // An exact, case-sensitive string comparison; any other
                            // LoadFormAction, including null, goes to the entity form factory.
                            if (entityScopeContext.LoadFormAction == "LOADUSERPREFERENCESFORM")
                            {
                                responseBilder = new UserPreferencesFormResponseBuilder(requestInfo);
                            }
                            else
                            {
                                responseBilder = EntityFormResponseBuilderFactory.GetEntityFormResponseBuilder(requestInfo);
                            }
                        }
                        else if (requestInfo.RequestContext.CurrentScopeContext is StartScopeContext)
                        {
                            responseBilder = new InitialFormResponseBuilder(requestInfo);
                        }
                        // If the scope is none of the three checked types, the builder stays null
                        // and the method returns null instead of throwing.
                        break;

                    //Cases
                    case Actions.PROCESSPROPERTYVALUE:
                        responseBilder = new ProcessPropertyResponseBuilder(requestInfo);
                        break;

                    // From here on, each action maps directly to one builder, regardless of scope.
                    case Actions.REFRESHGRIDCELL:
                        responseBilder = new RefreshGridCellResponseBuilder(requestInfo);
                        break;

                    //Uploader Windows
                    case Actions.ADDFILE:
                        responseBilder = new AddFileResponseBuilder(requestInfo);
                        break;

                    case Actions.SEARCHFORM:
                        responseBilder = new SearchFormResponseBuilder(requestInfo);
                        break;

                    case Actions.QUERYFORM:
                        responseBilder = new QueryFormResponseBuilder(requestInfo);
                        break;

                    case Actions.LOADFORMOFFLINE:
                        responseBilder = new OfflineFormResponseBuilder(requestInfo);
                        break;

                    case Actions.LOADSTARTFORM:
                        responseBilder = new StartFormResponseBuilder(requestInfo);
                        break;

                    case Actions.LOADENTITYFORM:
                        responseBilder = new EntityAutogeneratedFormResponseBuilder(requestInfo);
                        break;

                    case Actions.LOADTEMPLATE:
                        responseBilder = new TemplateResponseBuilder(requestInfo);
                        break;

                    case Actions.LOADUSERADMINFORM:
                        responseBilder = new UserAdminFormResponseBuilder(requestInfo);
                        break;

                    // This is the same builder an entity-scope LOADFORM gets when its
                    // LoadFormAction is "LOADUSERPREFERENCESFORM".
                    case Actions.LOADUSERPREFERENCESFORM:
                        responseBilder = new UserPreferencesFormResponseBuilder(requestInfo);
                        break;

                    case Actions.PROCESSPROPERTYVALUETEMPLATE:
                        responseBilder = new ProcessPropertyTemplateResponseBuilder(requestInfo);
                        break;

                    default:
                        // This is reached only when there are no validation messages and the
                        // action is not listed above.
                        throw new System.ApplicationException("Invalid response builder operation");
                }
            }

            _log.LogReturnValue("GetResponseBuilder", responseBilder);
            return responseBilder;
        }
    }
}
