/*
 * Turns the HTTP request parameters of the document-template endpoints into typed arguments and
 * passes them to the document templates facade, which does the generating, merging, listing,
 * restoring and uploading. Every parameter goes through GetValue, which throws
 * ServiceArgumentException for a missing required one and otherwise parses the request string with
 * culture-invariant conversion. Case document generation turns away requests that have no group
 * mapping before the facade is called. PDF concatenation normalises the content disposition it
 * hands back to the caller. One helper is created per lifetime scope, and its only state is the
 * facade.
 */
using PrireNor.Web.Services.Rest.DocumentTemplatesHandler.Facade;
using PrireNor.Web.Services.Rest.DocumentTemplatesHandler.Model.ValueObject;

using Prirenor.Injection.Attributes;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using PrireNor.Web.Services.Rest.ExceptionManagement;
using Prirenor.Metadata.Interop.DocumentTemplates;
using System;
using Prirenor.Injection.ServiceLocator;
using PrireNor.Defs.AppDomains.Interfaces;
using System.Threading;

namespace PrireNor.Web.Services.Rest.DocumentTemplatesHandler.Handler
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class DocumentTemplateHelper : IDocumentTemplateHelper
    {

        private readonly IDocumentTemplatesHandlerFacade _facade;


        public DocumentTemplateHelper(IDocumentTemplatesHandlerFacade facade)
        {
            this._facade = facade;
        }

        public GenerateTemplateResult GenerateCaseDocumentTemplate(HttpContext context)
        {
            var result = new GenerateTemplateResult();
            var emptyGuid = new Guid();

            var pageCacheId = this.GetValue<string>(context, "h_pageCacheId");
            var contextXpath = this.GetValue<string>(context, "contextXpath");
            var xpathAttribute = this.GetValue<string>(context, "xpathAttribute");
            var append = this.GetValue(context, "append", true, false);
            var controlId = this.GetValue<Guid>(context, "controlId");

            // A missing groupMappingId falls back to the empty Guid, which is the "no template"
            // marker checked next, so such a request gets an error result instead of an exception.
            var groupMappingId = this.GetValue(context, "groupMappingId", false, emptyGuid);
            if (groupMappingId.ToString().Equals(emptyGuid.ToString()))
            {
                // The message is looked up for the current UI culture, and the English text is the
                // fallback given to the catalog.
                result.Message =
                    GlobalLazyComponentForLegacyCode<IResourceCatalog>
                    .Service
                    .GetResource(
                        Thread.CurrentThread.CurrentUICulture.Name,
                        "AdminDocumentTemplatesHasNotTemplate",
                        "The file cannot be generated. There is no template associated to this control.");

                result.ResultType = "error";
                return result;

            }

            return _facade.GenerateCaseDocumentTemplate(pageCacheId, contextXpath, xpathAttribute, append, groupMappingId,
                context, controlId.ToString());
        }

        public PdfStream ConcatFilesToPDF(HttpContext context, out string disposition)
        {
            var pageCacheId = this.GetValue<string>(context, "h_pageCacheId");
            var xpathAttribute = this.GetValue<string>(context, "xpathAttribute");
            // Optional values come back as their defaults when absent: no idWorkItem gives null,
            // because the null default converts through an empty string, and no idCase gives 0.
            var idWorkItem = this.GetValue<long?>(context, "idWorkItem", false);
            var contextXpath = this.GetValue<string>(context, "contextXpath", false, string.Empty);
            int idCase = this.GetValue<int>(context, "idCase", false, 0);
            disposition = this.GetValue<string>(context, "h_disposition", false, "attachment");

            // Lower-casing makes the check case-insensitive, and only "inline" and "attachment"
            // are kept: "Inline" becomes "inline", while "download" or an empty value becomes
            // "attachment".
            disposition = disposition.ToLower();
            disposition = (disposition != "inline" && disposition != "attachment") ? "attachment" : disposition;

            return _facade.ConcatFilesToPDF(context, contextXpath, xpathAttribute, idCase, idWorkItem);
        }

        public List<DocumentTemplateJson> StoreDocumentTemplates()
        {
            return _facade.GetStoreDocumentTemplates();
        }

        public Tuple<string, bool> RestoreDocumentTemplate(HttpContext context)
        {
            var id = this.GetValue<Guid>(context, "Guid");

            return _facade.RestoreDocumentTemplate(id);
        }

        public Tuple<string, bool> UploadDocumentTemplate(HttpContext context)
        {
            return _facade.UploadDocumentTemplate(context);
        }

        /// <summary>
        /// Gets the parameter from HttpContext
        /// </summary>
        /// <typeparam name="T">Type of the required parameter</typeparam>
        /// <param name="context">Http context received on endpoint</param>
        /// <param name="key">Parameter name to find in Http context</param>
        /// <param name="required">Required flag</param>
        /// <param name="defaultValue">Default value if required is false and not exist on http context</param>
        /// <returns></returns>
        /// <exception cref="ServiceArgumentException"></exception>
        private T GetValue<T>(HttpContext context, string key, bool required = true, T defaultValue = default(T))
        {
            // HttpRequest's indexer searches the query string, form fields, cookies and server
            // variables, so a parameter is found wherever the client put it.
            object value = context.Request[key];

            if (value == null)
            {
                if (required)
                {
                    throw new ServiceArgumentException("The parameter value " + key + " is required. Invalid Arguments.");
                }
                // The default takes the same string round trip as a sent value: for example, false
                // becomes "False" and converts back to false.
                value = defaultValue;
            }

            // Input such as "12.5" parses the same on every server culture, and a value the type's
            // converter cannot read makes the call throw.
            string stringValue = Convert.ToString(value);
            // ConvertFromInvariantString is used to ensure consistency between clients, regardless of culture settings.
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(stringValue);
        }

    }

    /// <summary>
    /// Gives static access to the helper through the same lazy global locator base that supplies
    /// the resource catalog above.
    /// </summary>
    internal class DocumentTemplatesHandlerServiceLocator : GlobalLazyComponentForLegacyCode<IDocumentTemplateHelper>
    {
    }
}
