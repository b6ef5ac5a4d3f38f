/*
 * Loads, creates, saves, advances and steps back workflow cases through an IWFEFacade that the
 * caller passes in, and loads the entity for requests whose scope context is an entity context.
 * Both case-loading overloads fetch the process and then push it into the operation cache under
 * "CURRENT_PROCESS" so later code in the same operation can read it; NewCase and NextCase do not
 * touch the cache. SaveCase and BackCase let validation and response errors pass through by type
 * and wrap every other exception in a BaseException that keeps the original as inner exception.
 * CommitData commits the scope before it serializes the history log.
 */
using System;
using System.Collections.Generic;
using PrireNor.Util;
using PrireNor.PAL;
using PrireNor.Cache;

using PrireNor.WFES;
using PrireNor.EntityManager;
using PrireNor.Defs;

using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;

using PrireNor.Authentication;

namespace PrireNor.Render.JQuery.Facade
{
    public class ScopeFacade : IScopeFacade
    {
        public ScopeFacade()
        {
        }

        #region IScopeFacade Members

        public PrireNor.WFES.CProcess LoadCase(int idCase, IWFEFacade facade, PrireNor.Authentication.CCredential credential)
        {
            CProcess process = facade.GetProcess(credential, idCase);
            // Uses the same cache key as the Guid overload, so code reading "CURRENT_PROCESS" does
            // not need to know which identifier loaded the case.
            CCacheManager.OperationCache.PushState("CURRENT_PROCESS", process);

            return process;
        }

        public PrireNor.WFES.CProcess LoadCase(Guid guid, IWFEFacade facade, CCredential credential)
        {
            CProcess process = facade.GetProcess(credential, guid);
            CCacheManager.OperationCache.PushState("CURRENT_PROCESS", process);
            return process;
        }

        public PrireNor.WFES.CProcess NewCase(int idWfClass, IWFEFacade facade, PrireNor.Authentication.CCredential credential)
        {
            return facade.NewCase(credential, idWfClass);
        }

        public PrireNor.WFES.CProcess SaveCase(PrireNor.WFES.CWorkItem workItem, IWFEFacade facade)
        {
            try
            {
                CProcess process = facade.SaveCase(workItem);
                // The scope is persisted only after the workflow save has returned; if
                // facade.SaveCase throws, Persist is never reached.
                workItem.Scope.Persist();
                return process;
            }
            catch (CValidationException)
            {
                // Rethrown with a bare throw so the stack trace is kept and callers can still
                // catch the validation failure by its own type rather than as a BaseException.
                throw;
            }
            catch (PrireNor.WFES.ExceptionManagement.Interfaces.ResponseErrorException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Every other failure becomes a BaseException whose message is the fixed prefix
                // plus the original message, with the original exception attached as inner
                // exception.
                throw new PrireNor.Render.JQuery.ExceptionManagement.BaseException("Unable to process the case:" + ex.Message, ex);
            }
        }

        public PrireNor.WFES.CProcess NextCase(IWFEFacade facade, CWorkItem workItem, List<int> transitionIds)
        {
            return facade.ProcessCase(workItem, transitionIds);
        }

        public PrireNor.WFES.CProcess BackCase(PrireNor.WFES.CWorkItem workItem, IWFEFacade facade)
        {
            // The null check sits outside the try block, so the ArgumentNullException reaches the
            // caller unwrapped.
            if (workItem == null) throw new ArgumentNullException();

            try
            {
                return facade.BackWorkItem(workItem);
            }
            catch (CValidationException)
            {
                throw;
            }
            catch (PrireNor.WFES.ExceptionManagement.Interfaces.ResponseErrorException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new PrireNor.Render.JQuery.ExceptionManagement.BaseException("Unable to process the case:" + ex.Message, ex);
            }
        }

        public void CommitData(PrireNor.PAL.IScopeable scope, IHistoryLogFacade historyLogFacade)
        {
            if (scope == null) throw new ArgumentNullException();
            // Commit runs before the history log is serialized; if commitData throws, Serialize is
            // not called.
            scope.commitData();

            historyLogFacade.Serialize();
        }

        public void CreateCheckPoint(PrireNor.PAL.IScopeable scope)
        {
            scope.checkPoint();
        }

        /// <summary>
        /// Callers of this overload always receive null for both the work item and the process.
        /// </summary>
        public void LoadCase(IScopeable currentScope, out CWorkItem workitem, out CProcess process)
        {
            workitem = null;
            process = null;
        }

        /// <summary>
        /// Loads an entity based on request info
        /// </summary>
        /// <param name="requestInfo">Request information parameter</param>
        /// <returns>Request information delegate</returns>
        public RequestInfo LoadEntity(RequestInfo requestInfo)
        {
            // The as-cast yields null for any other kind of scope context, and then the request is
            // returned unchanged with no entity loaded.
            EntityScopeContext entityContext = requestInfo.RequestContext.CurrentScopeContext as EntityScopeContext;
            if (entityContext != null)
            {
                CEntity entity;

                // The surrogate key is used only when present and greater than zero: a key of 42
                // loads entity IdEntity with key 42, while null, 0 or -3 fall through to the
                // lookup by entity id alone.
                if (entityContext.SurrogateKey.HasValue && Convert.ToInt32(entityContext.SurrogateKey) > 0)
                {
                    entity = CEntityManager.GetEntity(entityContext.IdEntity, Convert.ToInt32(entityContext.SurrogateKey));
                }
                else 
                {
                    entity = CEntityManager.GetEntity(entityContext.IdEntity);
                }

                // The entity is stored on the context object itself, and the same requestInfo
                // instance is returned, so the caller sees it through either reference.
                entityContext.Entity = entity;
            }
            return requestInfo;
        }
        #endregion
    }
}
