/*
 * Builds the response for a single stand-alone form picked by the requested form id, outside any
 * case work item. Build must run its steps in order: BuildResponseInfo creates the ResponseInfo
 * that BuildForm stores the container in, and BuildResponseContext uses that container, so it
 * comes last. GetForm loads the form metadata, narrows it to one control on a refresh, and
 * prepares it by walking the control tree with ProcessControl, which passes each container's XPath
 * down to its children and actions. A read-only request gets a close button; otherwise a save
 * button is added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Forms;
using PrireNor.Defs;
using PrireNor.Defs.Validations;
using PrireNor.Defs.Validations.Runtime;
using PrireNor.EntityManager;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Web.Interfaces;
using PrireNor.Web.Interfaces.Render;
using PrireNor.WFES;
using Prirenor.UtilCommon.JSON;

namespace PrireNor.Render.JQuery.Model.Response
{

    /// <summary>
    /// Form Page Builder
    /// </summary>
    public class InitialFormResponseBuilder : AbstractResponseBuilder
    {
        private static RenderTrace _log = new RenderTrace(typeof(OfflineFormResponseBuilder));
        private CEntity _entity;
        private IScopeable _scope;
        private RenderControl form;

        protected CEntity Entity
        {
            get
            {
                return this._entity;
            }
        }

        private bool ReadonlyForm { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="InitialFormResponseBuilder"/> class.
        /// </summary>
        /// <param name="requestInfo">The request info.</param>
        public InitialFormResponseBuilder(RequestInfo requestInfo)
            :
            base(requestInfo)
        {
            // Read-only only when the context holds "h_readonlyform" and it converts to true;
            // Convert.ToBoolean accepts "true" or "false" in any case and throws FormatException
            // for other text.
            ReadonlyForm = RequestInfo.RequestContext.ContextValues.ContainsKey("h_readonlyform") && Convert.ToBoolean(RequestInfo.RequestContext.ContextValues["h_readonlyform"].ToString());
        }

        /// <summary>
        /// Response all the build process
        /// </summary>
        public override void Build()
        {
            this.BuildResponseInfo();
            this.BuildForm();
            // The same object is kept in the form field because BuildResponseContext adds the
            // XPath context property to it.
            this.form = ((ResponseInfo)this.ResponseInfo).Container;

            // If definition exit and correspond to a container, add the button save, next
            ContainerControl form = this.form as ContainerControl;
            if (form != null)
            {
                if (ReadonlyForm)
                    this.BuildCloseButton(form);
                else
                    this.BuildDefaultButtons(form);
            }

            this.BuildResponseContext();
        }

        public void ProcessControl(AbstractProcessor processor, BasicControl control, string baseXPathContext, string innerFormXPath, string metadataXPathContext)
        {
            _log.LogParameters("ProcessControl", processor, control, baseXPathContext, innerFormXPath);
            // Each control is processed before its children, with the inner XPath its parent
            // handed down.
            processor.Process(control, baseXPathContext, innerFormXPath);
            ContainerControl containerControl = control as ContainerControl;

            if (containerControl != null)
            {
                if (containerControl.XmlDefinition.MetaValue != null)
                {
                    var metaValue = new JSONObject(containerControl.XmlDefinition.MetaValue);
                    if (metaValue.has("xpath"))
                    {
                        var aux = metaValue.get("xpath").ToString();
                        // A container whose meta value has an "xpath" entry adds it to the inner
                        // XPath, so its children and actions bind relative to that node.
                        innerFormXPath = XPathUtil.ConcatXPath(innerFormXPath, aux);
                    }
                }

                containerControl.Actions.ForEach(x =>
                {
                    // Actions that declare no XPath context of their own inherit the container's
                    // inner XPath.
                    x.XpathContext = string.IsNullOrEmpty(x.XpathContext) ? innerFormXPath : x.XpathContext;
                });

                if (containerControl.RenderType == RenderType.cdvAttachDocument)
                {
                    innerFormXPath = "";
                    string xpath = (string)(XPathPropertyValue)control.GetPropertyValue("xpath");
                    // Attach-document containers replace the inner XPath with their own xpath
                    // property instead of appending to it.
                    innerFormXPath = xpath;
                }

                foreach (BasicControl currentControl in containerControl.ChildControls)
                {
                    ProcessControl(processor, currentControl, baseXPathContext, innerFormXPath, metadataXPathContext);
                }

                if (containerControl is SearchForm)
                {
                    // Search forms keep result controls apart from their child controls, so these
                    // are walked separately with the same XPaths.
                    foreach (BasicControl currentControl in (containerControl as SearchForm).Results)
                    {
                        ProcessControl(processor, currentControl, baseXPathContext, innerFormXPath, metadataXPathContext);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the meta data definition
        /// </summary>
        private void BuildForm()
        {
            _log.LogParameters("BuildForm");

            // Creates the container instance
            var definition = GetForm();
            // A null definition leaves the container as it was.
            if (definition != null)
            {
                ((ResponseInfo)this.ResponseInfo).Container = definition;
            }
        }

        /// <summary>
        /// Builds the response context.
        /// </summary>
        private void BuildResponseContext()
        {
            ResponseContext responseContext = new ResponseContext();
            responseContext.ScopeContext = this.RequestInfo.RequestContext.CurrentScopeContext;
            this.ResponseInfo.ResponseContext = responseContext;
            this.form.AddProperty("xpathContext", MetadataPropertyType.COMPLEX, null).Value = this.RequestInfo.XPathContext;
            _log.LogParameters("BuildResponseContext");
        }

        /// <summary>
        /// Creates the definition for the render ajax
        /// </summary>
        private void BuildResponseInfo()
        {
            _log.LogParameters("BuildResponseInfo");

            // C reate the response info instance
            this.ResponseInfo = new ResponseInfo();
        }

        /// <summary>
        /// Get form
        /// </summary>
        /// <returns>
        /// Render control
        /// </returns>
        private RenderControl GetForm()
        {
            _log.LogParameters("GetForm");

            RenderProcessor processor = new RenderProcessor(RequestInfo.RequestContext.CurrentScopeContext.CurrentScope, null, this.RequestInfo.Credential);

            //If view id then getting the definition
            string formId = RequestInfo.IdFormRequested;
            bool enableMetadataCache = true;
            string key = formId;
            // Without a form id an empty page control is returned, and it is not passed through
            // ProcessControl.
            if (string.IsNullOrEmpty(formId))
            {
                // Creates the basic definition control
                // Creates the response
                return new PageControl(null, null);
            }

            MetadataService service = new MetadataService(new MetadataStrategyForm(new Guid(formId), ReadonlyForm));
            if (ReadonlyForm)
            {
                enableMetadataCache = false;
                // Read-only metadata differs from the editable form, so it is not cached and gets
                // its own key. Example: form id "ab-12" becomes "AB-12-TRUE" after the
                // upper-casing below; upper-casing makes the key independent of the case of the
                // guid text.
                key = formId + "-" + ReadonlyForm.ToString();
            }
            form = service.GetForm("RJQF", key.ToUpper(), enableMetadataCache, null);
            string xpathContainer = string.Empty;

            if (RequestInfo.Action == Actions.REFRESH)
            {
                // Refresh requests are expected to be RefreshControlRequestInfo; only the
                // refreshed control is returned, and its container's XPath becomes the starting
                // inner XPath.
                var refreshInfo = this.RequestInfo as RefreshControlRequestInfo;

                var controlId = refreshInfo.Control.GuidRender;
                form = this.GetControlById(controlId, form as ContainerControl, new Hashtable());
                xpathContainer = refreshInfo.ContainerXpath;
            }

            //Prepare form for rendering
            this.ProcessControl(processor, form, RequestInfo.XPathContext, xpathContainer, "");

            return form;
        }

        private void BuildCloseButton(ContainerControl form)
        {
            _log.LogParameters("BuildCloseButton");

            var buttonType = ButtonType.CLOSE;

            // Built on the _scope field, not on the current scope context that the default buttons
            // use.
            var processor = new RenderProcessor(this._scope, null, RequestInfo.Credential);

            // Getting the button closed
            var button = ComplexPropertyValueAssembler.GetDefaultButton(buttonType);
            // The close button is processed with empty XPaths and does not go through
            // ProcessControl, so no action XPaths are filled in for it.
            processor.Process(button, "", "");

            form.Buttons.Add(button);
        }

        /// <summary>
        /// Builds the default buttons.
        /// </summary>
        /// <param name="form">The form.</param>
        protected void BuildDefaultButtons(ContainerControl form)
        {
            var buttons = new List<ButtonType>();
            // Save is the only default button; the loop processes each listed button the same way.
            buttons.Add(ButtonType.SAVE);

            var processor = new RenderProcessor(RequestInfo.RequestContext.CurrentScopeContext.CurrentScope, null, this.RequestInfo.Credential);

            foreach (var item in buttons)
            {
                var button = ComplexPropertyValueAssembler.GetDefaultButton(item);
                // Default buttons go through ProcessControl, so their actions inherit the
                // request's XPath context.
                this.ProcessControl(processor, button, RequestInfo.XPathContext, "", "");
                form.Buttons.Add(button);
            }
        }
    }
}
