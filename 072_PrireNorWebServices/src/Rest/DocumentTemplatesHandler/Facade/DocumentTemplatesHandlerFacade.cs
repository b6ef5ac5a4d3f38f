/*
 * Serves document template actions over HTTP: generating a document for a case, merging files into
 * one PDF, and listing, restoring and uploading stored templates, all through the document
 * templates facade. The two case operations rebuild the request's state from the previous page
 * cache. They register an operation cache, read the scope stored with the page (and, for
 * generation, the work item API and container xpath), and call the facade. In a finally block they
 * serialize the history log and unregister the operation cache. Generation, restore and upload
 * report failure in their return value, while ConcatFilesToPDF lets exceptions propagate after
 * cleanup.
 */
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.EntityManager.Entities;
using Prirenor.Injection.Attributes;
using PrireNor.PAL;
using PrireNor.PAL.historylog;
using PrireNor.Render.JQuery;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Render.JQuery.View;
using PrireNor.Web.Interfaces.DocumentTemplates;
using PrireNor.Web.Services.Rest.DocumentTemplatesHandler.Model.ValueObject;
using PrireNor.WFES;

using Prirenor.Metadata.Interop.DocumentTemplates;
using Prirenor.UtilCommon.Logger.EventLogCore;

using System;
using System.Collections.Generic;
using System.Web;
using PrireNor.Cache;

namespace PrireNor.Web.Services.Rest.DocumentTemplatesHandler.Facade
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class DocumentTemplatesHandlerFacade : IDocumentTemplatesHandlerFacade
    {
        private readonly IDocumentTemplatesFacade _documentTemplatesFacade;
        private readonly IAuthenticationService _authentication;
        private readonly IEventLogService _eventLogService;

        public DocumentTemplatesHandlerFacade(IDocumentTemplatesFacade documentTemplatesFacade, IAuthenticationService authentication, IEventLogService eventLogservice)
        {
            _documentTemplatesFacade = documentTemplatesFacade;
            _authentication = authentication;
            _eventLogService = eventLogservice;
        }

        public GenerateTemplateResult GenerateCaseDocumentTemplate(string pageCacheId, string contextXpath, string xpathAttribute, bool append, Guid groupMappingId, HttpContext context, string controlId)
        {
            IScopeable scope;
            ICAPIWorkItem iCAPI;
            string containerXpath;

            var result = new GenerateTemplateResult();
            // The credential is loaded before the try block, so a failure here reaches the caller
            // directly, before any operation cache has been registered.
            ICredential credential = _authentication.LoadCredential(context);

            try
            {
                // Registered first so that everything below, including the page cache lookups,
                // runs inside the operation cache; the finally block unregisters it on every path.
                CCacheManager.RegisterOperationCache();
                PrireNorRenderContext clientContext = new PrireNorRenderContext(context, (CCredential)credential);
                GetParametersFromPreviousPageCache(clientContext, out iCAPI, out scope, controlId, out containerXpath);

                // The facade receives !append, so append true is sent as false and append false as
                // true. The user's UI culture and the container xpath read from the page cache are
                // passed along with it.
                _documentTemplatesFacade.CreateDocument(scope, iCAPI, groupMappingId, credential, contextXpath, xpathAttribute, !append, credential.CurrentUiCulture, containerXpath);

                result.ResultType = "success";
                result.Message = string.Empty;
            }
            catch (AttributeException attributeException)
            {
                // Attribute errors get a fixed numeric prefix on the returned message and are also
                // written to the event log with their stack trace.
                result.ResultType = "error";
                result.Message = "(1139) " + attributeException.Message;

                _eventLogService.WriteErrorInEventLog("Error GenerateCaseDocumentTemplate" + Environment.NewLine +
                                                      "Error Message: " + attributeException.Message +
                                                      Environment.NewLine +
                                                      "StackTrace: " + attributeException.StackTrace);
            }
            catch (Exception exception)
            {
                // Any other exception returns only its message and is not written to the event
                // log.
                result.ResultType = "error";
                result.Message = exception.Message;
            }
            finally
            {
                // Runs on both success and failure, matching the RegisterOperationCache call at
                // the top of the try block.
                HistoryLogManager.serialize();
                CCacheManager.UnregisterOperationCache();
            }

            return result;
        }

        public PdfStream ConcatFilesToPDF(HttpContext context, string contextXpath, string xpathAttribute, int idCase, long? idWorkItem)
        {
            byte[] response;

            // The as cast yields null when the loaded credential is not a CCredential, and that
            // null is what reaches the render context.
            var credential = _authentication.LoadCredential(context) as CCredential;

            try
            {
                CCacheManager.RegisterOperationCache();

                IScopeable scope = null;

                PrireNorRenderContext clientContext = new PrireNorRenderContext(context, credential);
                PageCache pageContext = PageCacheFactory.GetCurrentManager().GetPreviousPageCache(clientContext);

                // Only the data cache storage type recreates a missing page cache. With other storage
                // types a missing cache is not recreated here.
                if (PageCacheFactory.GetStorageType().Equals(PageCacheFactory.EPageCacheStorageType.DataCacheAsAlternateStorage)
                    && pageContext == null)
                {
                    PageCacheFactory.GetCurrentManager().RecreatePageCache(clientContext);
                    pageContext = PageCacheFactory.GetCurrentManager().GetPreviousPageCache(clientContext);
                }

                // A process response carries the case and work item ids, which overwrite the
                // idCase and idWorkItem arguments. Other response contexts supply only the scope.
                ProcessResponseContext processResponseContext = pageContext.Context as ProcessResponseContext;

                if (processResponseContext != null)
                {
                    idWorkItem = processResponseContext.IdWorkItem;

                    // A missing IdCase stops the request with an exception instead of falling back
                    // to the idCase argument; a present value is converted with Convert.ToInt32.
                    if (processResponseContext.IdCase != null)
                    {
                        idCase = Convert.ToInt32(processResponseContext.IdCase);
                    }
                    else
                    {
                        throw new Exception("Id Case Not Found in Page Cache");
                    }

                    scope = processResponseContext.ScopeContext.CurrentScope;
                }
                else
                {
                    // Outside a process page, the general response context must exist or the
                    // request fails; its current scope is the one used.
                    ResponseContext resultResponseContext = pageContext.Context;

                    if (resultResponseContext == null)
                    {
                        throw new Exception("pageCacheContext Not Found in Page Cache");
                    }

                    scope = resultResponseContext.ScopeContext.CurrentScope;
                }

                // Only the scope and the two xpaths reach the facade, and the returned bytes are
                // wrapped unchanged in the PdfStream.
                response = _documentTemplatesFacade.ConcatFilesToPDF(scope, contextXpath, xpathAttribute);

                return new PdfStream { Content = response };
            }
            finally
            {
                // There is no catch, so exceptions reach the caller, but the history log is still
                // serialized and the operation cache unregistered.
                HistoryLogManager.serialize();
                CCacheManager.UnregisterOperationCache();
            }



        }

        /// <summary>
        /// Reads the current request's previous page cache and returns three things through out
        /// parameters: the current scope, the work item API built for the context's credential, and
        /// the container xpath of the control with the given id. It throws when no page cache
        /// exists. containerXpath stays null unless that control has a non-empty
        /// AsyncXpathContainer.
        /// </summary>
        private void GetParametersFromPreviousPageCache(PrireNorRenderContext context, out ICAPIWorkItem apiWorkItem, out IScopeable scope, string controlId, out string containerXpath)
        {
            PageCache pageCacheContext = PageCacheFactory.GetCurrentManager().GetPreviousPageCache(context);
            
            if (pageCacheContext == null)
                throw new Exception("Page Cache Not Found.");

            scope = pageCacheContext.Context.ScopeContext.CurrentScope;
            apiWorkItem = pageCacheContext.Context.GetApi(context.Credential);
            
            containerXpath = null;
            BasicControl templateMenuControl = pageCacheContext.GetControlById(controlId);
            if (!string.IsNullOrEmpty(templateMenuControl.AsyncXpathContainer))
            {
                containerXpath = templateMenuControl.AsyncXpathContainer;
            }
        }

        public List<DocumentTemplateJson> GetStoreDocumentTemplates()
        {
            return _documentTemplatesFacade.GetStoreDocumentTemplates();
        }

        public Tuple<string, bool> RestoreDocumentTemplate(Guid id)
        {
            var result = false;
            try
            {
                _documentTemplatesFacade.RestoreDocumentTemplate(id);
                result = true;
            }
            catch
            {
                // Any exception from the restore is swallowed and reported as false. The first
                // tuple item is a fixed key naming the action.
                result = false;
            }

            return new Tuple<string, bool>("DocumentTemplateRestored", result);
        }

        public Tuple<string, bool> UploadDocumentTemplate(HttpContext context)
        {
            byte[] binary = null;
            var result = false;
            try
            {
                // Only the first posted file is read. With no files the method returns false
                // without calling the facade.
                if (context.Request.Files.Count > 0)
                {
                    // The buffer is sized from the file's declared ContentLength and filled from
                    // its input stream, then imported as one byte array.
                    binary = new byte[context.Request.Files[0].ContentLength];
                    Prirenor.UtilCommon.UtilCommons.FillBuffer(context.Request.Files[0].InputStream, binary);

                    _documentTemplatesFacade.ImportDocumentTemplatesBdtData(binary);
                    result = true;
                }
            }
            catch
            {
                // Read and import failures become false, with nothing logged.
                result = false;
            }

            return new Tuple<string, bool>("DocumentTemplateUploaded", result);
        }
    }
}
