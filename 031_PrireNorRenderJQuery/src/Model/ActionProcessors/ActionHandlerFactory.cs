/*
 * Turns one request into a linked chain of action handlers and returns the chain's first handler.
 * GetActionProcessorChain picks a builder by the request's action. Most builders first call
 * GetLoadContextAction to put handlers that load the current case, entity, metadata or start scope
 * at the front. They then find the tail with GetLastAction and append the action's own steps
 * through AddNextAction, which links a handler to its successor and returns that successor. The
 * head and the current tail live in two instance fields that every builder overwrites, so two
 * builds running at once on one instance would overwrite each other's chain.
 */
using System;
using PrireNor.Render.JQuery.Model.ActionProcessors.Factory;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Facade;
using Prirenor.Injection;
using PrireNor.Authentication;
using PrireNor.PAL;
using PrireNor.Cache;
using Newtonsoft.Json;
using Prirenor.UtilCommon;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// Factory for all implementation processors
    /// 
    /// Retruns how it should process a call
    /// </summary>
    internal class ActionHandlerFactory
    {
        #region Fields

        /// <summary>
        /// Head of the chain being built. GetLoadContextAction and every builder assign it, and its
        /// value after the switch is what GetActionProcessorChain returns; it keeps its value
        /// between calls on the same instance.
        /// </summary>
        private IActionHandler baseAction;

        /// <summary>
        /// Tail of the chain being built. Each AddNextAction call returns the handler it just
        /// linked, and builders store that here so the next append goes after it.
        /// </summary>
        private IActionHandler nextAction;

        #endregion Fields

        #region Consructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionHandlerFactory"/> class.
        /// </summary>
        public ActionHandlerFactory() { }

        #endregion Consructors

        #region Methods

        /// <summary>
        /// Gets the implementation processor by action.
        /// </summary>
        /// <param name="requestInfo">The request info.</param>
        /// <param name="historyLogFacade">The history log facade.</param>
        /// <param name="wfeFacade">The WFE facade.</param>
        /// <param name="credential">The credential.</param>
        /// <returns>Processor's chain</returns>
        internal IActionHandler GetActionProcessorChain(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            // Several actions share one builder. GetSaveRelationActionProcessor reads
            // requestInfo.Action again to tell SAVERELATION from SAVEFORMLINKRELATION.
            switch (requestInfo.Action)
            {
                case Actions.LOADFORM:
                    baseAction = GetLoadFormActionProcessor(requestInfo, wfeFacade, credential);
                    break;
                case Actions.CREATENEWCASE:
                    baseAction = GetCreateNewCaseActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                // These four actions share one save chain; the factory behind it receives the
                // whole requestInfo, which still carries the specific action.
                case Actions.SAVE:
                case Actions.SUBMITONCHANGE:
                case Actions.UPDATELETTER:
                case Actions.SAVEUSERIMAGE:
                    baseAction = GetSaveActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.SAVEFILE:
                    baseAction = GetSaveFileActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.SUBMITDATA:
                    baseAction = GetSubmitDataActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.ADDRELATIONWITHDATA:
                    baseAction = GetAddRelationWithDataActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.NEXT:
                    baseAction = GetNextActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.BACK:
                    baseAction = GetBackActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.PROCESSPROPERTYVALUE:
                    // Property value processing takes no history log facade because its chain has
                    // no commit step.
                    baseAction = GetProcessPropertyValueActionProcessor(requestInfo, wfeFacade, credential);
                    break;
                case Actions.ADDFILE:
                    baseAction = GetAddFileActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.REMOVERELATION:
                    baseAction = GetRemoveRelationActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.ADDRELATION:
                    baseAction = GetAddRelationActionProcessor(requestInfo, wfeFacade, credential);
                    break;
                case Actions.EDITRELATION:
                    baseAction = GetEditRelationActionProcessor(requestInfo, wfeFacade, credential);
                    break;
                case Actions.SAVERELATION:
                case Actions.SAVEFORMLINKRELATION:
                    baseAction = GetSaveRelationActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.ROLLBACK:
                    baseAction = GetRollBackActionProcessor(requestInfo, wfeFacade, credential);
                    break;

                // The query, search, template, offline and start-form chains below do not begin
                // with GetLoadContextAction; they start from a fixed metadata or process loader
                // and use no facade or credential.
                case Actions.QUERYFORM:
                    baseAction = GetQueryFormActionProcessor();
                    break;
                case Actions.SEARCHFORM:
                // SEARCHFORM and LOADENTITYFORM build the same chain.
                case Actions.LOADENTITYFORM:
                    baseAction = GetSearchFormActionProcessor();
                    break;
                case Actions.LOADTEMPLATE:
                    baseAction = GetLoadTemplateActionProcessor();
                    break;
                case Actions.LOADFORMOFFLINE:
                    baseAction = GetLoadFormOfflineActionProcessor();
                    break;
                case Actions.LOADSTARTFORM:
                    baseAction = GetLoadStartFormActionProcessor(requestInfo);
                    break;
                case Actions.LOADUSERADMINFORM:
                    // Single-handler chains are built inline here, with no load-context step and
                    // no successor.
                    baseAction = new LoadUserAdminFormProcessor();
                    break;
                case Actions.LOADUSERPREFERENCESFORM:
                    baseAction = new LoadUserPreferencesFormProcessor();
                    break;
                case Actions.REFRESH:
                    baseAction = GetRefreshActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.EXECUTERULE:
                    baseAction = GetExecuteRuleActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.EXECUTEINTERFACE:
                    baseAction = GetExecuteInterfaceActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.EXECUTEPIPELINE:
                    baseAction = GetExecutePipelineActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.EXECUTESAP:
                    baseAction = GetExecuteSapActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.EXECUTESAPCLOUD:
                    baseAction = GetExecuteSapCloudActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.EXECUTECONNECTOR:
                    baseAction = GetExecuteConnectorActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.REFRESHGRIDCELL:
                    // A grid cell refresh builds a much shorter chain than REFRESH; see
                    // GetRefreshGridCellActionProcessor.
                    baseAction = GetRefreshGridCellActionProcessor(requestInfo, wfeFacade, credential);
                    break;
                case Actions.SAVEUSER:
                case Actions.SAVEUSERPREFERENCES:
                    // User and user-preference saves share one chain, including the user cache
                    // cleanup steps.
                    baseAction = GetSaveUserActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.PROCESSPROPERTYVALUETEMPLATE:
                    baseAction = GetProcessPropertyValueTemplateActionProcessor(requestInfo, wfeFacade, credential);
                    break;
                case Actions.DELETEUSERIMAGE:
                    baseAction = GetRemoveUserImageProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.COMMIT:
                    baseAction = GetCommitActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.CHECKPOINT:
                    baseAction = GetCheckpointActionProcessor(requestInfo, wfeFacade, credential);
                    break;
                case Actions.NEXTWITHOUTVALIDATIONS:
                    baseAction = GetNextWithoutValidationsActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                // TRYSAVE builds the save chain without the admin-scope server validation step,
                // and TRYNEXT builds exactly the NEXT chain.
                case Actions.TRYSAVE:
                    baseAction = GetTrySaveActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                case Actions.TRYNEXT:
                    baseAction = GetTryNextActionProcessor(requestInfo, historyLogFacade, wfeFacade, credential);
                    break;
                // Any action not matched above throws ApplicationException instead of returning an
                // empty chain, so a new action needs its own case here.
                default:
                    throw new ApplicationException("Invalid processor action");
            }

            // Only the head is returned; the rest of the chain is reached through the handlers'
            // NextAction links.
            return baseAction;
        }

        /// <summary>
        /// Links action to nextAction by setting ActionHandler.NextAction, then returns nextAction,
        /// which becomes the new tail. The cast requires action to be an ActionHandler, otherwise
        /// it throws InvalidCastException. Setting NextAction replaces any successor the handler
        /// already had, so this must only be called on the current tail. The parameter hides the
        /// field of the same name, so the field changes only when the caller assigns the return
        /// value.
        /// </summary>
        private IActionHandler AddNextAction(IActionHandler action, IActionHandler nextAction)
        {
            ((ActionHandler)action).NextAction = nextAction;

            return nextAction;
        }

        /// <summary>
        /// Builds the front of the chain that loads the request's current scope, chosen by the
        /// runtime type of CurrentScopeContext. A case scope gives LoadCaseProcessor, plus
        /// LoadWorkItemProcessor when a work item id is set. An entity scope gives
        /// LoadEntityProcessor then MapXPathsProcessor, a metadata scope gives
        /// LoadMetadataProcessor alone, and a start scope gives LoadStartScopeProcessor then
        /// MapXPathsProcessor. The front is one or two handlers long, which is why callers follow
        /// this with GetLastAction.
        /// </summary>
        private IActionHandler GetLoadContextAction(RequestInfo requestInfo, IWFEFacade wfeFacade, CCredential credential)
        {
            // The four type checks are separate ifs, not else-ifs. A context that matched several
            // of these types would end with the chain of the last matching block.
            CaseScopeContext caseScopeContext = requestInfo.RequestContext.CurrentScopeContext as CaseScopeContext;
            if (caseScopeContext != null)
            {
                baseAction = new LoadCaseProcessor(wfeFacade, credential);
                nextAction = baseAction;
                // Work item loading is added only when IdWorkItem has a value; a case scope
                // without a work item id gets a one-handler front.
                if (caseScopeContext.IdWorkItem.HasValue)
                {
                    // A new OperationalCacheFacade is created for each chain that loads a work
                    // item and is handed only to that processor.
                    IOperationalCache operationalCacheFacade = new OperationalCacheFacade();
                    nextAction = AddNextAction(nextAction, new LoadWorkItemProcessor(wfeFacade, credential, operationalCacheFacade));
                }
            }

            EntityScopeContext entityScopeContext = requestInfo.RequestContext.CurrentScopeContext as EntityScopeContext;
            if (entityScopeContext != null)
            {
                baseAction = new LoadEntityProcessor();
                nextAction = baseAction;
                // The XPath mapping step follows the entity load here and follows the start-scope
                // load below.
                nextAction = AddNextAction(nextAction, new MapXPathsProcessor());
                requestInfo.RequestContext.CurrentScopeContext.CurrentScope = entityScopeContext.CurrentScope;
            }

            MetadataScopeContext metadataScopeContext = requestInfo.RequestContext.CurrentScopeContext as MetadataScopeContext;
            if (metadataScopeContext != null)
            {
                // The metadata scope gets no MapXPathsProcessor, unlike the entity and start
                // scopes.
                baseAction = new LoadMetadataProcessor();
                nextAction = baseAction;
                requestInfo.RequestContext.CurrentScopeContext.CurrentScope = metadataScopeContext.CurrentScope;
            }

            StartScopeContext startScopeContext = requestInfo.RequestContext.CurrentScopeContext as StartScopeContext;
            if (startScopeContext != null)
            {
                baseAction = new LoadStartScopeProcessor();
                nextAction = baseAction;
                nextAction = AddNextAction(nextAction, new MapXPathsProcessor());
                requestInfo.RequestContext.CurrentScopeContext.CurrentScope = startScopeContext.CurrentScope;
            }

            return baseAction;
        }

        /// <summary>
        /// Follows the NextAction links from baseAction and returns the last handler; for a single
        /// handler it returns that same handler. baseAction must be a non-null ActionHandler. Each
        /// successor must also be an ActionHandler, because any other type becomes null after the
        /// as-cast and the next loop test throws. A cycle in the links would keep the loop running
        /// forever.
        /// </summary>
        private IActionHandler GetLastAction(IActionHandler baseAction)
        {
            ActionHandler action = baseAction as ActionHandler;
            while (action.NextAction != null)
            {
                action = action.NextAction as ActionHandler;
            }

            return action;
        }

        private IActionHandler GetLoadFormActionProcessor(RequestInfo requestInfo, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            // GetLastAction finds the real tail, since the load front may already hold a work item
            // or XPath mapping handler after its head.
            nextAction = GetLastAction(baseAction);
            // The handler from Create() is linked as one successor. If it is itself a chain,
            // nextAction now holds that chain's head, not its tail, so anything appended later
            // would need a GetLastAction walk first.
            nextAction = AddNextAction(nextAction, new LoadFormActionProcessorFactory(ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Plans.IPlanManager>.Service, requestInfo).Create());

            return baseAction;
        }

        /// <summary>
        /// Save chain: load context, a server validation step for admin scopes, then the handler
        /// SaveActionProcessorFactory creates from the plan manager, request and facades.
        /// </summary>
        private IActionHandler GetSaveActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            // Server validation, using the request's validations and XPath context, is inserted
            // before the factory's handler only when the scope type is ADMIN.
            if (contextScopeIsAdminScope(requestInfo))
            {
                nextAction = AddNextAction(nextAction, new ServerValidationProcessor(requestInfo.ServerValidations, requestInfo.XPathContext));
            }

            nextAction = AddNextAction(nextAction, new SaveActionProcessorFactory(ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Plans.IPlanManager>.Service, requestInfo, wfeFacade, historyLogFacade).Create());

            return baseAction;
        }

        /// <summary>
        /// Returns true only when a current scope context exists and its CurrentScope has ScopeType
        /// ADMIN. A null context returns early, and a null CurrentScope makes the null-conditional
        /// comparison false.
        /// </summary>
        private bool contextScopeIsAdminScope(RequestInfo requestInfo)
        {
            var scopeContext = requestInfo.RequestContext.CurrentScopeContext;

            if (scopeContext == null)
            {
                return false;
            }

            return scopeContext.CurrentScope?.ScopeType == EScopeType.ADMIN;
        }

        /// <summary>
        /// Same shape as the save chain without the admin validation step, using
        /// SaveFileActionProcessorFactory.
        /// </summary>
        private IActionHandler GetSaveFileActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);
            nextAction = AddNextAction(nextAction, new SaveFileActionProcessorFactory(ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Plans.IPlanManager>.Service, requestInfo, wfeFacade, historyLogFacade).Create());

            return baseAction;
        }

        /// <summary>
        /// Load context, then the handler from NextActionProcessorFactory. TRYNEXT builds this same
        /// chain through GetTryNextActionProcessor.
        /// </summary>
        private IActionHandler GetNextActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);
            nextAction = AddNextAction(nextAction, new NextActionProcessorFactory(ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Plans.IPlanManager>.Service, requestInfo, wfeFacade, historyLogFacade).Create());

            return baseAction;
        }

        /// <summary>
        /// Like GetNextActionProcessor, except the appended handler comes from
        /// NextWithoutValidationsActionProcessorFactory.
        /// </summary>
        private IActionHandler GetNextWithoutValidationsActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);
            nextAction = AddNextAction(nextAction, new NextWithoutValidationsActionProcessorFactory(ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Plans.IPlanManager>.Service, requestInfo, wfeFacade, historyLogFacade).Create());

            return baseAction;
        }

        /// <summary>
        /// New-case chain: checkpoint, update the data context, save, commit with the history log
        /// facade, server validation with the XPath context, then CreateCaseProcessor. In this
        /// chain the validation step is linked after the commit, and case creation is linked last.
        /// </summary>
        private IActionHandler GetCreateNewCaseActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            // The order CreateCheckPointProcessor, UpdateDataContextProcessor, SaveDataProcessor,
            // CommitDataProcessor is the same in most data-changing chains in this class.
            nextAction = AddNextAction(nextAction, new CreateCheckPointProcessor());
            nextAction = AddNextAction(nextAction, new UpdateDataContextProcessor());
            nextAction = AddNextAction(nextAction, new SaveDataProcessor());
            nextAction = AddNextAction(nextAction, new CommitDataProcessor(historyLogFacade));
            nextAction = AddNextAction(nextAction, new ServerValidationProcessor(requestInfo.ServerValidations, requestInfo.XPathContext));
            nextAction = AddNextAction(nextAction, new CreateCaseProcessor());

            return baseAction;
        }

        /// <summary>
        /// The submit chain is only the checkpoint, update, save and commit sequence after the load
        /// context, with no step after the commit.
        /// </summary>
        private IActionHandler GetSubmitDataActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new CreateCheckPointProcessor());
            nextAction = AddNextAction(nextAction, new UpdateDataContextProcessor());
            nextAction = AddNextAction(nextAction, new SaveDataProcessor());
            nextAction = AddNextAction(nextAction, new CommitDataProcessor(historyLogFacade));

            return baseAction;
        }

        /// <summary>
        /// AddRelationProcessor sits between the checkpoint and the data context update, so the
        /// relation is added before the update, save and commit steps. GetAddFileActionProcessor
        /// builds the same sequence.
        /// </summary>
        private IActionHandler GetAddRelationWithDataActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new CreateCheckPointProcessor());
            nextAction = AddNextAction(nextAction, new AddRelationProcessor());
            nextAction = AddNextAction(nextAction, new UpdateDataContextProcessor());
            nextAction = AddNextAction(nextAction, new SaveDataProcessor());
            nextAction = AddNextAction(nextAction, new CommitDataProcessor(historyLogFacade));

            return baseAction;
        }

        /// <summary>
        /// Back chain: checkpoint, update, save, commit, server validation, then BackCaseProcessor
        /// with the WFE facade.
        /// </summary>
        private IActionHandler GetBackActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new CreateCheckPointProcessor());
            nextAction = AddNextAction(nextAction, new UpdateDataContextProcessor());
            nextAction = AddNextAction(nextAction, new SaveDataProcessor());
            nextAction = AddNextAction(nextAction, new CommitDataProcessor(historyLogFacade));
            // This ServerValidationProcessor gets only the server validations, without the XPath
            // context that the other chains pass.
            nextAction = AddNextAction(nextAction, new ServerValidationProcessor(requestInfo.ServerValidations));
            nextAction = AddNextAction(nextAction, new BackCaseProcessor(wfeFacade));

            return baseAction;
        }

        /// <summary>
        /// Only loads the context and runs ProcessPropertyProcessor; there is no checkpoint, save
        /// or commit.
        /// </summary>
        private IActionHandler GetProcessPropertyValueActionProcessor(RequestInfo requestInfo, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new ProcessPropertyProcessor());

            return baseAction;
        }

        /// <summary>
        /// Handler for ADDFILE, built in the same order as GetAddRelationWithDataActionProcessor.
        /// </summary>
        private IActionHandler GetAddFileActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new CreateCheckPointProcessor());
            nextAction = AddNextAction(nextAction, new AddRelationProcessor());
            nextAction = AddNextAction(nextAction, new UpdateDataContextProcessor());
            nextAction = AddNextAction(nextAction, new SaveDataProcessor());
            nextAction = AddNextAction(nextAction, new CommitDataProcessor(historyLogFacade));

            return baseAction;
        }

        /// <summary>
        /// Form validation is linked before the checkpoint, and there is no update or save step
        /// between RemoveRelationProcessor and the commit.
        /// </summary>
        private IActionHandler GetRemoveRelationActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new FormValidationProcessor());
            nextAction = AddNextAction(nextAction, new CreateCheckPointProcessor());
            nextAction = AddNextAction(nextAction, new RemoveRelationProcessor());
            nextAction = AddNextAction(nextAction, new CommitDataProcessor(historyLogFacade));

            return baseAction;
        }

        /// <summary>
        /// Adds a relation after a checkpoint and stops; this chain has no save or commit step.
        /// </summary>
        private IActionHandler GetAddRelationActionProcessor(RequestInfo requestInfo, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new CreateCheckPointProcessor());
            nextAction = AddNextAction(nextAction, new AddRelationProcessor());

            return baseAction;
        }

        /// <summary>
        /// Same shape as adding a relation, with EditRelationProcessor as the last step and no save
        /// or commit.
        /// </summary>
        private IActionHandler GetEditRelationActionProcessor(RequestInfo requestInfo, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new CreateCheckPointProcessor());
            nextAction = AddNextAction(nextAction, new EditRelationProcessor());

            return baseAction;
        }

        /// <summary>
        /// Relation save: update the data context, update key values, save, then optional
        /// validations and a tail that depends on the action. Only SAVERELATION and
        /// SAVEFORMLINKRELATION reach this method, so exactly one of the two final ifs applies.
        /// </summary>
        private IActionHandler GetSaveRelationActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new UpdateDataContextProcessor());
            nextAction = AddNextAction(nextAction, new UpdateKeyValuesProcessor());
            nextAction = AddNextAction(nextAction, new SaveDataProcessor());

            // Both the server and the form validation steps are skipped together when
            // IsDisabledServerGridValidations returns true.
            if (!IsDisabledServerGridValidations(requestInfo))
            {
                nextAction = AddNextAction(nextAction, new ServerValidationProcessor(requestInfo.ServerValidations, requestInfo.XPathContext));
                nextAction = AddNextAction(nextAction, new FormValidationProcessor());
            }

            if (requestInfo.Action == Actions.SAVEFORMLINKRELATION)
            {
                // The form-link variant ends with SaveFormLinkDataProcessor and gets no commit
                // step from this method.
                nextAction = AddNextAction(nextAction, new SaveFormLinkDataProcessor());
            }

            if (requestInfo.Action == Actions.SAVERELATION)
            {
                // Only the plain relation save ends with a commit.
                nextAction = AddNextAction(nextAction, new CommitDataProcessor(historyLogFacade));
            }

            return baseAction;
        }

        private IActionHandler GetRollBackActionProcessor(RequestInfo requestInfo, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            // Rollback runs right after the load context, with no checkpoint.
            nextAction = AddNextAction(nextAction, new RollBackProcessor());

            return baseAction;
        }

        /// <summary>
        /// The query form chain is a single LoadQueryFormMetadataProcessor with no load context, so
        /// GetLastAction returns that same handler.
        /// </summary>
        private IActionHandler GetQueryFormActionProcessor()
        {
            baseAction = new LoadQueryFormMetadataProcessor();
            nextAction = GetLastAction(baseAction);

            return baseAction;
        }

        /// <summary>
        /// Loads metadata, then updates the entity data context.
        /// </summary>
        private IActionHandler GetSearchFormActionProcessor()
        {
            baseAction = new LoadMetadataProcessor();
            nextAction = GetLastAction(baseAction);
            nextAction = AddNextAction(nextAction, new UpdateEntityDataContextProcessor());

            return baseAction;
        }

        /// <summary>
        /// Template loading is one metadata handler.
        /// </summary>
        private IActionHandler GetLoadTemplateActionProcessor()
        {
            baseAction = new LoadMetadataProcessor();
            nextAction = GetLastAction(baseAction);

            return baseAction;
        }

        /// <summary>
        /// The offline load runs the process loader first, then the metadata loader.
        /// </summary>
        private IActionHandler GetLoadFormOfflineActionProcessor()
        {
            baseAction = new LoadProcessProcessor();
            nextAction = GetLastAction(baseAction);
            nextAction = AddNextAction(nextAction, new LoadMetadataProcessor());

            return baseAction;
        }

        /// <summary>
        /// Builds its own start-scope loading instead of calling GetLoadContextAction. The order is
        /// start process, start scope, XPath mapping, optional stakeholder mapping, then update
        /// data context and save, with no checkpoint or commit.
        /// </summary>
        private IActionHandler GetLoadStartFormActionProcessor(RequestInfo requestInfo)
        {
            baseAction = new LoadStartProcessProcessor();
            nextAction = GetLastAction(baseAction);
            nextAction = AddNextAction(nextAction, new LoadStartScopeProcessor());
            nextAction = AddNextAction(nextAction, new MapXPathsProcessor());
            // The cast requires a LOADSTARTFORM request to be a LoadStartFormRequestInfo; any
            // other RequestInfo type throws InvalidCastException. Stakeholder mapping is inserted
            // only when MappingStakeholders is true.
            if (((LoadStartFormRequestInfo)requestInfo).MappingStakeholders)
            {
                nextAction = AddNextAction(nextAction, new MappingStakeholdersProcessor());
            }

            nextAction = AddNextAction(nextAction, new UpdateDataContextProcessor());
            nextAction = AddNextAction(nextAction, new SaveDataProcessor());

            return baseAction;
        }

        /// <summary>
        /// Refresh: checkpoint, update, save, commit, then RefreshControlProcessor.
        /// </summary>
        private IActionHandler GetRefreshActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new CreateCheckPointProcessor());
            nextAction = AddNextAction(nextAction, new UpdateDataContextProcessor());
            nextAction = AddNextAction(nextAction, new SaveDataProcessor());
            nextAction = AddNextAction(nextAction, new CommitDataProcessor(historyLogFacade));
            nextAction = AddNextAction(nextAction, new RefreshControlProcessor());

            // This checks the same context object GetLoadContextAction inspected. A start-scope
            // refresh therefore begins with LoadStartScopeProcessor and MapXPathsProcessor and
            // ends with LoadStartRefreshProcessor.
            if (requestInfo.RequestContext.CurrentScopeContext is StartScopeContext)
            {
                nextAction = AddNextAction(nextAction, new LoadStartRefreshProcessor());
            }

            return baseAction;
        }

        /// <summary>
        /// The checkpoint, update, save and commit sequence is linked before RuleProcessor, which
        /// is the last handler. The interface, pipeline, SAP, SAP cloud and connector builders
        /// below differ from this one only in that last handler.
        /// </summary>
        private IActionHandler GetExecuteRuleActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new CreateCheckPointProcessor());
            nextAction = AddNextAction(nextAction, new UpdateDataContextProcessor());
            nextAction = AddNextAction(nextAction, new SaveDataProcessor());
            nextAction = AddNextAction(nextAction, new CommitDataProcessor(historyLogFacade));
            nextAction = AddNextAction(nextAction, new RuleProcessor());

            return baseAction;
        }

        /// <summary>
        /// Same sequence as rule execution, ending in InterfaceProcessor.
        /// </summary>
        private IActionHandler GetExecuteInterfaceActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new CreateCheckPointProcessor());
            nextAction = AddNextAction(nextAction, new UpdateDataContextProcessor());
            nextAction = AddNextAction(nextAction, new SaveDataProcessor());
            nextAction = AddNextAction(nextAction, new CommitDataProcessor(historyLogFacade));
            nextAction = AddNextAction(nextAction, new InterfaceProcessor());

            return baseAction;
        }

        /// <summary>
        /// Same sequence as rule execution, ending in PipelineProcessor.
        /// </summary>
        private IActionHandler GetExecutePipelineActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new CreateCheckPointProcessor());
            nextAction = AddNextAction(nextAction, new UpdateDataContextProcessor());
            nextAction = AddNextAction(nextAction, new SaveDataProcessor());
            nextAction = AddNextAction(nextAction, new CommitDataProcessor(historyLogFacade));
            nextAction = AddNextAction(nextAction, new PipelineProcessor());

            return baseAction;
        }

        /// <summary>
        /// Same sequence as rule execution, ending in SapProcessor.
        /// </summary>
        private IActionHandler GetExecuteSapActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new CreateCheckPointProcessor());
            nextAction = AddNextAction(nextAction, new UpdateDataContextProcessor());
            nextAction = AddNextAction(nextAction, new SaveDataProcessor());
            nextAction = AddNextAction(nextAction, new CommitDataProcessor(historyLogFacade));
            nextAction = AddNextAction(nextAction, new SapProcessor());

            return baseAction;
        }

        /// <summary>
        /// Same sequence as rule execution, ending in SapCloudProcessor.
        /// </summary>
        private IActionHandler GetExecuteSapCloudActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new CreateCheckPointProcessor());
            nextAction = AddNextAction(nextAction, new UpdateDataContextProcessor());
            nextAction = AddNextAction(nextAction, new SaveDataProcessor());
            nextAction = AddNextAction(nextAction, new CommitDataProcessor(historyLogFacade));
            nextAction = AddNextAction(nextAction, new SapCloudProcessor());

            return baseAction;
        }

        /// <summary>
        /// Same sequence as rule execution, ending in ConnectorProcessor.
        /// </summary>
        private IActionHandler GetExecuteConnectorActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new CreateCheckPointProcessor());
            nextAction = AddNextAction(nextAction, new UpdateDataContextProcessor());
            nextAction = AddNextAction(nextAction, new SaveDataProcessor());
            nextAction = AddNextAction(nextAction, new CommitDataProcessor(historyLogFacade));
            nextAction = AddNextAction(nextAction, new ConnectorProcessor());

            return baseAction;
        }

        /// <summary>
        /// Gets the refresh grid cell action processor.
        /// </summary>
        /// <param name="requestInfo">The request info.</param>
        /// <param name="wfeFacade">The WFE facade.</param>
        /// <param name="credential">The credential.</param>
        /// <returns>The Implementation processor.</returns>
        private IActionHandler GetRefreshGridCellActionProcessor(RequestInfo requestInfo, IWFEFacade wfeFacade, CCredential credential)
        {
            // Loads the context and appends RefreshGridControlProcessor. Unlike the full refresh
            // chain, there is no checkpoint, save or commit.
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new RefreshGridControlProcessor());

            return baseAction;
        }

        /// <summary>
        /// Gets the get save user processor.
        /// </summary>
        /// <param name="requestInfo">The request info.</param>
        /// <param name="historyLogFacade">The history log facade.</param>
        /// <param name="credential">The credential.</param>
        /// <returns>The save user Processor</returns>
        private IActionHandler GetSaveUserActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            // User save chain: checkpoint, update, ValidationDataProcessor, save, preparing data
            // for cache cleanup, commit, stakeholder-to-user mapping, then cleaning the user
            // cache.
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new CreateCheckPointProcessor());
            nextAction = AddNextAction(nextAction, new UpdateDataContextProcessor());
            nextAction = AddNextAction(nextAction, new ValidationDataProcessor());
            nextAction = AddNextAction(nextAction, new SaveDataProcessor());
            // The same PrepareUserDataToCleanProcessor instance is linked into the chain and
            // passed to CleanUserCacheProcessor. The last step therefore holds a reference to the
            // handler linked before the commit, and a second new instance would not be that linked
            // one.
            var prepareUserDataToCleanCache = new PrepareUserDataToCleanProcessor();
            nextAction = AddNextAction(nextAction, prepareUserDataToCleanCache);
            nextAction = AddNextAction(nextAction, new CommitDataProcessor(historyLogFacade));
            nextAction = AddNextAction(nextAction, new StakeholderToUserMappingProcessor());
            nextAction = AddNextAction(nextAction, new CleanUserCacheProcessor(prepareUserDataToCleanCache));

            return baseAction;
        }

        private IActionHandler GetProcessPropertyValueTemplateActionProcessor(RequestInfo requestInfo, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            // The template variant of property value processing, likewise with no checkpoint, save
            // or commit.
            nextAction = AddNextAction(nextAction, new ProcessPropertyTemplateProcessor());

            return baseAction;
        }

        /// <summary>
        /// Same shape as relation removal, with DeleteUserImageProcessor in place of
        /// RemoveRelationProcessor.
        /// </summary>
        private IActionHandler GetRemoveUserImageProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new FormValidationProcessor());
            nextAction = AddNextAction(nextAction, new CreateCheckPointProcessor());
            nextAction = AddNextAction(nextAction, new DeleteUserImageProcessor());
            nextAction = AddNextAction(nextAction, new CommitDataProcessor(historyLogFacade));

            return baseAction;
        }

        /// <summary>
        /// Load context, then a commit only.
        /// </summary>
        private IActionHandler GetCommitActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new CommitDataProcessor(historyLogFacade));

            return baseAction;
        }

        /// <summary>
        /// Load context, then a checkpoint only.
        /// </summary>
        private IActionHandler GetCheckpointActionProcessor(RequestInfo requestInfo, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);

            nextAction = AddNextAction(nextAction, new CreateCheckPointProcessor());

            return baseAction;
        }

        /// <summary>
        /// Like GetSaveActionProcessor but never inserts the admin-scope server validation step,
        /// whatever the scope type.
        /// </summary>
        private IActionHandler GetTrySaveActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);
            nextAction = AddNextAction(nextAction, new SaveActionProcessorFactory(ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Plans.IPlanManager>.Service, requestInfo, wfeFacade, historyLogFacade).Create());

            return baseAction;
        }

        /// <summary>
        /// Builds exactly the same chain as GetNextActionProcessor.
        /// </summary>
        private IActionHandler GetTryNextActionProcessor(RequestInfo requestInfo, IHistoryLogFacade historyLogFacade, IWFEFacade wfeFacade, CCredential credential)
        {
            baseAction = GetLoadContextAction(requestInfo, wfeFacade, credential);
            nextAction = GetLastAction(baseAction);
            nextAction = AddNextAction(nextAction, new NextActionProcessorFactory(ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Plans.IPlanManager>.Service, requestInfo, wfeFacade, historyLogFacade).Create());

            return baseAction;
        }

        /// <summary>
        /// Determines whether [is disabled server grid validations] [the specified request info].
        /// Evaluate xpath context or custom settings and determines whether the server grid validations will 
        /// be executed or not
        /// </summary>
        /// <param name="requestInfo">The request info.</param>
        /// <returns>
        ///   <c>true</c> if [is disabled server grid validations] [the specified request info]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsDisabledServerGridValidations(RequestInfo requestInfo)
        {
            // The global setting takes precedence. Only the exact value "1" disables validations,
            // and any other value falls through to the request flag.
            string disabledSettingsPath = Prirenor.Settings.CSettingsFactory.Settings["DisableServerGridValidations"];
            bool isDisabled = false;
            if (!string.IsNullOrEmpty(disabledSettingsPath) && disabledSettingsPath == "1")
            {
                isDisabled = true;
            }
            else if (requestInfo.RequestContext.ContextValues.ContainsKey("h_disableservergridvalidations"))
            {
                // The request flag is read only when the key is present. If it is stored as text,
                // Convert.ToBoolean accepts only "true" or "false" in any case and throws
                // FormatException for text such as "1". For example, a setting of "0" with a flag
                // of "True" gives true, and a setting of "1" gives true whatever the flag.
                isDisabled = Convert.ToBoolean(requestInfo.RequestContext.ContextValues["h_disableservergridvalidations"]);
            }

            // Stays false when neither the setting nor the request flag disables validations, so
            // both validation steps run.
            return isDisabled;
        }

        #endregion Methods
    }
}
