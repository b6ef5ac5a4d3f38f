/*
 * Builds the response to a start-form load or a refresh of one of its controls. Build creates the
 * ResponseInfo, loads the form tree through MetadataService and walks it with a RenderProcessor,
 * optionally replaces its buttons with default ones, and finally attaches a ResponseContext.
 * GetStartForm reads offline and device settings from the request's context values, and outside
 * offline mode it resolves the form id through ISpecificFormService. ProcessControl,
 * ProcessChildControls and ProcessButtons recurse over the tree in place. They drop every control
 * the processor rejects and every container left with no children, and they move validations,
 * server validations, actions and I18n strings from each child up into its parent.
 */
using PrireNor.EntityManager;
using PrireNor.PAL;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Util;
using PrireNor.WFES;
using PrireNor.Defs.Validations.Runtime;
using PrireNor.Web.Interfaces.Forms;
using Prirenor.Injection;
using Prirenor.MD.Services.Forms.AutoGenerate.Model;
using PrireNor.PAL.XPath;
using Prirenor.UtilCommon.JSON;
using LanguageExt;
using static LanguageExt.Prelude;
using System;
using System.Collections;
using System.Collections.Generic;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.Response
{
    /// <summary>
    /// "StartFormResponseBuilder" class to build the model response to the "LoadStartForm" request.
    /// </summary>
    public class StartFormResponseBuilder : AbstractResponseBuilder
    {
        /// <summary>
        /// Static and shared by every instance; each build step records its name and, where given,
        /// its arguments through LogParameters.
        /// </summary>
        private static RenderTrace _log = new RenderTrace(typeof(StartFormResponseBuilder));
        private CEntity _entity;
        private IScopeable _scope;

        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <value>The entity.</value>
        protected CEntity Entity
        {
            get
            {
                return this._entity;
            }
        }

        private PerformanceLogger _performanceLogger = new PerformanceLogger();

        /// <summary>Initializes a new instance of the <see cref="StartFormResponseBuilder" /> class.</summary>
        /// <param name="requestInfo">Request information</param>
        public StartFormResponseBuilder(RequestInfo requestInfo)
            : base(requestInfo)
        {
        }

        /// <summary>
        /// Build the response
        /// </summary>
        public override void Build()
        {
            // Order matters: BuildForm casts ResponseInfo to ResponseInfo and writes its
            // Container, so the object must exist first, and the button step reads that Container
            // afterwards.
            this.BuildResponseInfo();

            //Builder the form (use metadata engine)
            this.BuildForm();

            // Container stays unset when GetStartForm returned null; the as-cast then yields null
            // and the default-button step is skipped, as it also is for a form root that is not a
            // ContainerControl.
            RenderControl startForm = ((ResponseInfo)this.ResponseInfo).Container;
            ContainerControl startFormContainer = startForm as ContainerControl;

            //Build default the buttons
            if (startFormContainer != null && ((LoadStartFormRequestInfo)this.RequestInfo).IsActionStartForm)
            {
                // For the start-form action the buttons that came from metadata, already filtered
                // by ProcessButtons, are discarded so that only the default buttons remain.
                startFormContainer.Buttons.Clear();
                this.BuildDefaultButtons(startForm);
            }

            // Builds the response context
            this.BuildResponseContext();
        }

        /// <summary>
        /// Builds the form.
        /// </summary>
        private void BuildForm()
        {
            _log.LogParameters("BuildForm");

            // A null form leaves Container untouched instead of overwriting it with null.
            RenderControl startForm = this.GetStartForm();
            if (startForm != null)
            {
                ((ResponseInfo)this.ResponseInfo).Container = startForm;
            }
        }

        /// <summary>
        /// Builds the response context.
        /// </summary>
        private void BuildResponseContext()
        {
            //Create a new context object
            ResponseContext responseContext = new ResponseContext();
            // The request's scope context is passed back unchanged, so the response refers to the
            // same scope the request came in with.
            responseContext.ScopeContext = this.RequestInfo.RequestContext.CurrentScopeContext;

            this.ResponseInfo.ResponseContext = responseContext;

            _log.LogParameters("BuildResponseContext");
        }

        /// <summary>
        /// Builds the default buttons.
        /// </summary>
        protected void BuildDefaultButtons(RenderControl form)
        {
            // Each entry becomes one default button; the list holds SAVE only.
            List<ButtonType> buttons = new List<ButtonType>();
            buttons.Add(ButtonType.SAVE);

            // Bound to the request's current scope and credential, the same way GetStartForm
            // builds its processor.
            RenderProcessor processor = new RenderProcessor(this.RequestInfo.RequestContext.CurrentScopeContext.CurrentScope, null, this.RequestInfo.Credential);
            foreach (ButtonType button in buttons)
            {
                RenderControl buttonControl = ComplexPropertyValueAssembler.GetDefaultButton(button);
                // Buttons are processed with empty base, inner and metadata xpaths, and the
                // returned flag is ignored, so the button is added even if the processor rejects
                // it.
                this.ProcessControl(processor, buttonControl, string.Empty, string.Empty, string.Empty);

                // A form root that is not a container receives no default buttons.
                if (form is ContainerControl)
                {
                    ((ContainerControl)form).Buttons.Add(buttonControl);
                }
            }
        }

        /// <summary>
        /// Builds the response information.
        /// </summary>
        private void BuildResponseInfo()
        {
            _log.LogParameters("BuildResponseInfo");

            // A fresh ResponseInfo is created on every Build, so nothing from an earlier call
            // carries over.
            this.ResponseInfo = new ResponseInfo();
        }

        /// <summary>
        /// Gets the start form.
        /// </summary>
        /// <returns>The root control of the form.</returns>
        private RenderControl GetStartForm()
        {
            _log.LogParameters("GetStartForm");

            // The id from the request is used as is in offline mode; otherwise it is replaced
            // below.
            string idForm = RequestInfo.IdFormRequested;

            // Missing context values turn into empty strings here, so later code never sees None.
            var offlineParameters = new OfflineParameters
            {
                IsOfflineMode = IsOfflineFormRequest(),
                DeviceType = GetDeviceTypeContextParam().IfNone(string.Empty),
                DeviceCode = GetDeviceIdContextParam().IfNone(string.Empty),
            };

            // Outside offline mode the requested id is parsed as a Guid and swapped for the id
            // GetFormIdByType returns for it and the device values. Guid.Parse throws when the
            // text is null or not a GUID.
            if (!offlineParameters.IsOfflineMode)
            {
                idForm = ServiceLocator.GlobalLazyComponentForLegacyCode<ISpecificFormService>
                    .Service.GetFormIdByType(Guid.Parse(idForm), offlineParameters.DeviceType, offlineParameters.DeviceCode, true)
                        .ToString();
            }

            var processor = new RenderProcessor(RequestInfo.RequestContext.CurrentScopeContext.CurrentScope, null, RequestInfo.Credential);
            RenderControl form = null;
            // Stays empty outside the refresh branch, so a normal load processes the tree with no
            // inner-form xpath.
            var containerXpath = string.Empty;

            // A refresh loads the whole form and then keeps only the control being refreshed.
            if (RequestInfo.Action == Actions.REFRESH)
            {
                // The REFRESH action assumes the request object is a RefreshControlRequestInfo;
                // any other type leaves this null and the next statement dereferences it.
                RefreshControlRequestInfo refreshRequestInfo = RequestInfo as RefreshControlRequestInfo;

                MetadataService startFormMetadataSvc = new MetadataService(new MetadataStrategyStartForm(new Guid(idForm.ToUpper()),
                    refreshRequestInfo.GuidTask, offlineParameters.IsOfflineMode, offlineParameters.DeviceType, offlineParameters.DeviceCode));

                // The id is upper-cased both for the strategy's Guid and for the id passed to
                // GetForm, so both see the same form id.
                form = startFormMetadataSvc.GetForm("RJQF", idForm.ToUpper(), true, offlineParameters);

                string controlToRender = refreshRequestInfo.Control.GuidRender;
                // The tree is narrowed to the subtree whose render id matches the refreshed
                // control, and only that subtree is processed and returned.
                form = GetControlById(controlToRender, form as ContainerControl, new Hashtable());

                // The refreshed control's container xpath becomes the inner-form xpath, so its
                // bindings resolve relative to the same subform as when the full form was
                // rendered.
                containerXpath = refreshRequestInfo.ContainerXpath;
            }
            else
            {
                LoadStartFormRequestInfo startFormRequestInfo = RequestInfo as LoadStartFormRequestInfo;
                Guid taskId = Guid.Empty;
                // When the request is not a LoadStartFormRequestInfo the task id stays Guid.Empty.
                if (startFormRequestInfo != null) taskId = startFormRequestInfo.GuidTask;

                MetadataService startFormMetadataSvc = new MetadataService(new MetadataStrategyStartForm(new Guid(idForm.ToUpper()),
                    taskId, offlineParameters.IsOfflineMode, offlineParameters.DeviceType, offlineParameters.DeviceCode));
                form = startFormMetadataSvc.GetForm("RJQF", idForm.ToUpper(), true, offlineParameters);
            }
            // Processing mutates the tree in place, pruning rejected children and buttons; the
            // returned flag is ignored, so the root is returned even if it ends up rejected or
            // empty.
            ProcessControl(processor, form, RequestInfo.XPathContext, containerXpath, string.Empty);
            return form;
        }


        private bool IsOfflineFormRequest()
        {
            // Only the exact text "1" means offline: "1" gives true, while "0", any other text or
            // a missing key (defaulted to "0") gives false.
            return GetDownloadOfflineFormParam().IfNone("0") == "1" ? true : false;
        }

        /// <summary>
        /// Calls the render processor and continue with the children of the control (if its a container)
        /// </summary>
        /// <param name="processor">Procesor to work</param>
        /// <param name="control">Control to process</param>
        /// <param name="baseXPathContext">The base X path context.</param>
        /// <param name="innerFormXPath">Xpath to an specific subform</param>
        /// <returns>Return TRUE if the processor should call the children</returns>
        public bool ProcessControl(AbstractProcessor processor, BasicControl control, string baseXPathContext, string innerFormXPath, string metadataXPathContext)
        {
            _log.LogParameters("ProcessControl", processor, control, baseXPathContext, innerFormXPath);

            // RenderControls are identified by their render Guid and other controls by ToString;
            // the id selects this control's entries among the context values.
            string controlId = (control is RenderControl) ? ((RenderControl)control).GuidRender : control.ToString();
            var parameters = ProcessControlLogic.BuildControlParameters(RequestInfo.RequestContext.ContextValues, controlId);

            //Process the control
            bool continueProcessing = processor.Process(control, baseXPathContext, innerFormXPath, parameters);

            // process children
            ContainerControl container = control as ContainerControl;
            // Children are visited only when the processor accepted the container; a rejected
            // container is returned as rejected with its children untouched.
            if ((container != null) && (continueProcessing))
            {
                if (container.XmlDefinition.MetaValue != null)
                {
                    JSONObject metaData = new JSONObject(container.XmlDefinition.MetaValue);
                    if (metaData.has("xpath"))
                    {
                        // The container's own metadata xpath is appended to the inherited one, so
                        // a container with xpath "address" under inner xpath "customer" passes
                        // ConcatXPath("customer", "address") down to its children.
                        string xPath = metaData.get("xpath").ToString();
                        innerFormXPath = XPathUtil.ConcatXPath(innerFormXPath, xPath);
                    }
                }

                // si es un 'required container' (subformulario) sacar el xpath
                if (container.RenderType == Prirenor.BusinessEntities.Forms.RenderType.Required)
                {
                    // A Required container discards the accumulated xpath, including the part just
                    // appended, and uses its own "xpath" property value as the base for its
                    // children.
                    innerFormXPath = "";
                    innerFormXPath = (string)(XPathPropertyValue)control.GetPropertyValue("xpath");
                }

                // process children
                continueProcessing = this.ProcessChildControls(container, processor, baseXPathContext, innerFormXPath, continueProcessing);

                // process buttons
                this.ProcessButtons(processor, baseXPathContext, innerFormXPath, container);

                // search form children
                if (container is SearchForm)
                {
                    // process search results
                    foreach (BasicControl ctl in ((SearchForm)container).Results)
                    {
                        // Search results are processed with the same xpaths but are never pruned,
                        // and their return values do not affect this container's result.
                        this.ProcessControl(processor, ctl, baseXPathContext, innerFormXPath, metadataXPathContext);
                    }
                }
            }

            // False when the processor rejected the control or when a container kept no children
            // after pruning; ProcessChildControls and ProcessButtons then drop it from its parent.
            return continueProcessing;
        }


        /// <summary>
        /// Returns None only when the key is absent; a present key yields its value as text. The
        /// device code and offline-download readers below work the same way on their own keys.
        /// </summary>
        private Option<string> GetDeviceTypeContextParam()
        {
            var contextValues = RequestInfo.RequestContext.ContextValues;

            if (contextValues.ContainsKey("h_devicetype"))
            {
                return Some(contextValues["h_devicetype"]?.ToString());
            }

            return None;
        }

        private Option<string> GetDeviceIdContextParam()
        {
            var contextValues = RequestInfo.RequestContext.ContextValues;

            if (contextValues.ContainsKey("h_devicecode"))
            {
                return Some(contextValues["h_devicecode"]?.ToString());
            }

            return None;
        }

        private Option<string> GetDownloadOfflineFormParam()
        {
            var contextValues = RequestInfo.RequestContext.ContextValues;

            if (contextValues.ContainsKey("h_downloadofflineform"))
            {
                return Some(contextValues["h_downloadofflineform"]?.ToString());
            }

            return None;
        }

        private bool ProcessChildControls(ContainerControl container, AbstractProcessor processor, 
            string baseXPathContext, string innerFormXPath, bool continueProcessing)
        {
            // Accepted children are collected here and replace ChildControls at the end, so
            // rejected ones disappear while the rest keep their order.
            List<BasicControl> childControls = new List<BasicControl>();
            foreach (BasicControl childControl in container.ChildControls)
            {
                // The child's own recursive call has already pulled its descendants' validations,
                // actions and strings into the child, so by the time they are moved up here they
                // have passed through every level.
                if (this.ProcessControl(processor, childControl, baseXPathContext, innerFormXPath, string.Empty))
                {
                    childControls.Add(childControl);

                    // check for internationalisation resource
                    ContainerControl childContainer = childControl as ContainerControl;
                    // Stays null unless the child is a container with an "xpath" entry in its
                    // metadata, so validations from leaf controls keep their context without a
                    // prefix from that level.
                    string propertyXPath = null;

                    if (childContainer != null)
                    {
                        if (childContainer.XmlDefinition != null && childContainer.XmlDefinition.MetaValue != null)
                        {
                            JSONObject metaData = new JSONObject(childContainer.XmlDefinition.MetaValue);
                            if (metaData.has("xpath"))
                            {
                                propertyXPath = metaData.getString("xpath");
                            }
                        }

                        //concat the container resources in the main container
                        foreach (Defs.Metadata.LString lString in childContainer.I18n.LStrings)
                        {
                            // Localized strings move up one level per call, so in the end the root
                            // container holds the strings of every accepted container below it.
                            container.I18n.LStrings.Add(lString);
                        }
                    }

                    RenderControl childRenderControl = childControl as RenderControl;
                    if (childRenderControl != null)
                    {
                        // check field validations
                        if (childRenderControl.Validations != null)
                        {
                            // Each validation's context is prefixed with the child container's
                            // xpath. A validation with context "street" inside a child whose
                            // metadata xpath is "address" is re-parented with
                            // ConcatXPath("address", "street").
                            foreach (RuntimeValidation rtValidation in childRenderControl.Validations)
                            {
                                // concat the child xpath with control owner xpath of the validation
                                rtValidation.XpathContext = XPathUtil.ConcatXPath(propertyXPath, rtValidation.XpathContext);
                                container.Validations.Add(rtValidation);
                            }
                            // clear validations from child to avoid multiple revalidations (holds validations in the parent container) 
                            childRenderControl.Validations.Clear();
                        }

                        // check field validations
                        if (childRenderControl.ServerValidations != null)
                        {
                            // Server validations follow the same rule as the validations above:
                            // prefixed, moved to the parent, then cleared on the child.
                            foreach (RuntimeGridValidation serverValidation in childRenderControl.ServerValidations)
                            {
                                // concat the child xpath with control owner xpath of the validation
                                serverValidation.XpathContext = XPathUtil.ConcatXPath(propertyXPath, serverValidation.XpathContext);
                                container.ServerValidations.Add(serverValidation);
                            }
                            // clear validations from child to avoid multiple revalidations (holds validations in the parent container) 
                            childRenderControl.ServerValidations.Clear();
                        }

                        // Actions are moved with the same xpath prefixing and cleared on the
                        // child, so each one is held by a single container at a time.
                        if (childRenderControl.Actions != null)
                        {
                            foreach (RuntimeAction runtimeAction in childRenderControl.Actions)
                            {
                                // concat the child xpath with control owner xpath of the validation
                                runtimeAction.XpathContext = XPathUtil.ConcatXPath(propertyXPath, runtimeAction.XpathContext);
                                container.Actions.Add(runtimeAction);
                            }

                            // clear validations from child to avoid multiple revalidations (holds validations in the parent container) 
                            childRenderControl.Actions.Clear();
                        }
                    }
                }
            }

            // The list is refilled in place, not swapped for a new list.
            container.ChildControls.Clear();
            container.ChildControls.AddRange(childControls);

            // A container whose children were all rejected counts as rejected itself, even if the
            // processor accepted it.
            if (container.ChildControls.Count == 0)
            {
                continueProcessing = false;
            }

            return continueProcessing;
        }

        /// <summary>
        /// Buttons are filtered like children, with the same xpaths, but nothing is moved from them
        /// into the container and an empty button list does not reject the container.
        /// </summary>
        private void ProcessButtons(AbstractProcessor processor, string baseXPathContext, string innerFormXPath, ContainerControl container)
        {
            List<BasicControl> buttonControls = new List<BasicControl>();
            foreach (BasicControl childControl in container.Buttons)
            {
                if (this.ProcessControl(processor, childControl, baseXPathContext, innerFormXPath, string.Empty))
                {
                    buttonControls.Add(childControl);
                }
            }

            container.Buttons.Clear();
            container.Buttons.AddRange(buttonControls);
        }

    }
}
