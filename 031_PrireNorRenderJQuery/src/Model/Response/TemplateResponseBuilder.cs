/*
 * Builds the response to a template load for an entity: the constructor requires an
 * EntityScopeContext, and Build creates a RefreshResponseInfo, builds the template's container
 * tree and then fills an EntityResponseContext. GetContainerByEntity picks a template through
 * MetadataStrategyTemplate from the LoadTemplateRequestInfo settings, optionally marks every
 * control read-only, and walks the tree with a RenderProcessor. ProcessControl recursively drops
 * rejected controls and childless containers and moves validations, server validations, actions
 * and I18n strings from each child into its parent. It also records per-control timings in
 * _performanceLogger, which are written to a performance trace when the whole walk exceeds a
 * configured number of seconds.
 */
using System;
using System.Collections.Generic;
using PrireNor.EntityManager;
using PrireNor.PAL;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Render.JQuery.Trace;
using PrireNor.WFES;
using Prirenor.UtilCommon.JSON;
using Prirenor.Metadata.Forms;
using PrireNor.PAL.XPath;
using PrireNor.Defs.Metadata;
using PrireNor.Defs.Validations;
using PrireNor.Defs.Validations.Runtime;
using PrireNor.Cache;
using PrireNor.Render.JQuery.Util;
using Prirenor.MD.Services.Forms.AutoGenerate.Model;
using PrireNor.Defs;
using Prirenor.Settings;
using Prirenor.Trace;
using PrireNor.Web.Interfaces.Render;

namespace PrireNor.Render.JQuery.Model.Response
{
    /// <summary>
    /// "TemplateResponseBuilder" for the request "LoadTemplate"
    /// </summary>
    public class TemplateResponseBuilder: AbstractResponseBuilder
    {
        /// <summary>
        /// Entity to be rendered
        /// </summary>
        private readonly CEntity _entity;

        /// <summary>
        /// The main container control
        /// </summary>
        private ContainerControl _mainContainer;

        /// <summary>
        /// Current scope (to get attributes and other system variables)
        /// </summary>
        private readonly IScopeable _scope;

        private static RenderTrace _log = new RenderTrace(typeof(RefreshEntityFormResponseBuilder));

        /// <summary>
        /// Holds the same context object the constructor received; GetDisplayContainer reads its
        /// entity and GetContainerByEntity its entity Guid.
        /// </summary>
        private EntityScopeContext EntityScopeContext { get; set; }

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

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateResponseBuilder"/> class.
        /// </summary>
        /// <param name="requestInfo">Request Information</param>
        public TemplateResponseBuilder(RequestInfo requestInfo)
            : base(requestInfo)
        {
            // Any other scope context type is rejected with IllegalArgumentException, so entity
            // and scope come from the request context before Build runs.
            if (requestInfo.RequestContext.CurrentScopeContext is EntityScopeContext)
            {
                EntityScopeContext entityScopeContext = (EntityScopeContext)requestInfo.RequestContext.CurrentScopeContext;
                this._entity = entityScopeContext.Entity;
                this._scope = entityScopeContext.CurrentScope;
                requestInfo.RequestContext.CurrentScopeContext.CurrentScope = this._scope;
                this.EntityScopeContext = entityScopeContext;
            }
            else
            {
                throw new IllegalArgumentException("Invalid type of request");
            }
        }

        /// <summary>
        /// Build the response
        /// </summary>
        public override void Build()
        {
            // The order matters: BuildForm casts the RefreshResponseInfo created first, and
            // BuildResponseContext writes a property onto _mainContainer, which only
            // GetDisplayContainer assigns.
            BuildResponseInfo();

            //Builder the form (use metadata engine)
            this.BuildForm();

            // Builds the response context
            BuildResponseContext();
        }

        /// <summary>
        /// Builds the form.
        /// </summary>
        private void BuildForm()
        {
            _log.LogParameters("BuildForm");

            // A null container leaves the response's Container unset.
            ContainerControl containerForm = this.GetDisplayContainer();
            if ( containerForm != null )
            {
                ((RefreshResponseInfo)this.ResponseInfo).Container = containerForm;
            }
        }

        /// <summary>
        /// Builds the response context.
        /// </summary>
        private void BuildResponseContext()
        {
            _log.LogParameters("BuildResponseContext");

            //Create a new context object
            EntityResponseContext responseContext = new EntityResponseContext();

            // Entity id, scope and surrogate key come from the entity scope context captured in
            // the constructor.
            responseContext.IdEntity = this._entity.Id;
            responseContext.Scope = this._scope;
            // Convert.ToInt32 turns a null surrogate key into 0 and throws for text that is not a
            // number.
            responseContext.SurrogateKeyValue = Convert.ToInt32(this._entity.SurrogateKeyValue);
            responseContext.ScopeContext = this.RequestInfo.RequestContext.CurrentScopeContext;
            this.ResponseInfo.ResponseContext = responseContext;

            // The request's XPathContext is stored on the main container as a string property
            // named "xpathContext", so it travels with the response.
            this._mainContainer.AddProperty("xpathContext", MetadataPropertyType.STRING, null).Value = this.RequestInfo.XPathContext;
        }

        /// <summary>
        /// Builds the information.
        /// </summary>
        private void BuildResponseInfo()
        {
            _log.LogParameters("BuildResponseInfo");

            // Fresh response object for every Build; BuildForm relies on it being a
            // RefreshResponseInfo.
            this.ResponseInfo = new RefreshResponseInfo();
        }

        /// <summary>
        /// Gets the control for the display form.
        /// </summary>
        /// <returns></returns>
        private ContainerControl GetDisplayContainer()
        {
            _log.LogParameters("GetDisplayContainer");
            try
            {
                 //Gets Display Form
                if (_log.IsInfoEnabled())
                {
                    _log.LogInfo("The DisplayForm will be calculated");
                }

                // Without an entity no template is loaded, and an empty PageControl becomes the
                // main container.
                if (this.EntityScopeContext.Entity != null)
                {
                    this._mainContainer = GetContainerByEntity(EntityScopeContext, RequestInfo.XPathContext);
                }
                else
                {
                    _mainContainer = new PageControl(null, null);
                }
                
                return this._mainContainer;
            }
            catch (RenderException e)
            {
                // Only RenderException is wrapped, including the one raised for a missing
                // template; other exceptions pass through unchanged.
                throw new System.ApplicationException("Cannot get Container", e);
            }
        }

        /// <summary>
        /// Gets the display form.  The display form is a json template by entity AND form type (mobile, desktop)
        /// </summary>
        /// <param name="entityScopeContext">The entity scope context.</param>
        /// <param name="baseXPathContext">the info xpath about the referencing form</param>
        /// <returns></returns>
        protected ContainerControl GetContainerByEntity(EntityScopeContext entityScopeContext, string baseXPathContext)
        {
            // All template settings are read by casting to LoadTemplateRequestInfo, so this path
            // requires that request type.
            EDeviceType deviceType = ((LoadTemplateRequestInfo)this.RequestInfo).DeviceType;
            bool isProcessData = ((LoadTemplateRequestInfo)this.RequestInfo).IsProcessData;
            int userId = this.RequestInfo.Credential.UserId;
            TemplateType templateType = ((LoadTemplateRequestInfo)this.RequestInfo).TemplateType;
            bool showInProcesses = ((LoadTemplateRequestInfo)this.RequestInfo).ShowInProcesses;
            Guid templateGuid = ((LoadTemplateRequestInfo)this.RequestInfo).TemplateGuid;
            bool isDefaultTemplate = ((LoadTemplateRequestInfo)this.RequestInfo).IsDefaultTemplate;

            MetadataService metaService = new MetadataService((IMetadataStrategy)new MetadataStrategyTemplate(entityScopeContext.GuidEntity, isProcessData, userId, templateType, showInProcesses, templateGuid, isDefaultTemplate));

            //Get Form Id
            if (this.RequestInfo.IdFormRequested == null)
            {
                // A missing requested form id is set to the empty Guid's text; the id is not used
                // further in this method.
                this.RequestInfo.IdFormRequested = Guid.Empty.ToString();
            }

            // An empty template Guid falls back to the entity Guid: with templateGuid empty and
            // entity Guid G, "RTE" is asked for form G.
            string guidForm = (templateGuid == Guid.Empty ? entityScopeContext.GuidEntity.ToString() : templateGuid.ToString());
            ContainerControl control = null;

            // Process data with no explicit template uses the strategy's parameterless GetForm;
            // every other case loads by the Guid chosen above.
            if (templateGuid == Guid.Empty && isProcessData)
            {
                control = metaService.GetForm<TemplateDefinition>();
            }
            else
            {
                control = metaService.GetForm<TemplateDefinition>("RTE", guidForm, true);
            }

            if (control == null)
            {
                // A null form is turned into a RenderException, which GetDisplayContainer wraps in
                // an ApplicationException.
                throw new RenderException("Invalid autogenerated JSON.");
            }

            // The timed span covers the read-only marking and the full ProcessControl walk.
            DateTime t11 = System.DateTime.Now;
            // Fields are made read-only before processing, so the processor already sees editable
            // set to "0".
            if (this.RequestInfo.DisplayFormAsReadOnly)
            {
                // close all editable fields
                this.SetControlAsReadOnly(control);
            }

            RenderProcessor processor = new RenderProcessor(this.RequestInfo.RequestContext.CurrentScopeContext.CurrentScope,
                null, this.RequestInfo.Credential, deviceType);
            // The walk prunes the tree in place; its return value is ignored, so the root is
            // returned even if it ends up rejected or empty.
            this.ProcessControl(processor, control, baseXPathContext, string.Empty, string.Empty);
            DateTime t21 = System.DateTime.Now;
            TimeSpan ts1 = t21.Subtract(t11);

            // Logs total time
            try
            {
                // The threshold defaults to 5 seconds and is replaced by the
                // JqueryMaxTimeInSecondsToLog setting when present. With a setting of "10", a
                // 7-second walk is not traced and a 12-second one is. Any exception in this block
                // is swallowed, so logging can never change the returned control.
                int seconds = 5;
                if (CSettingsFactory.Settings["JqueryMaxTimeInSecondsToLog"] != null)
                    seconds = Convert.ToInt32(CSettingsFactory.Settings["JqueryMaxTimeInSecondsToLog"]);

                if (ts1.TotalSeconds > seconds)
                {
                    string extraData = "";
                    if (this.Entity != null)
                        extraData = string.Format("EntityId={0} ", this.Entity.Id);
                    // The surrogate key is added only when it converts to a value of -1 or more.
                    if (this.Entity.SurrogateKeyValue != null && (Convert.ToInt32(this.Entity.SurrogateKeyValue) > -1))
                        extraData += string.Format("SurrogateKey={0}", this.Entity.SurrogateKeyValue);

                    Tracer perfomanceTracer = StandAloneTraceManager.Instance.GetStandAloneTrace("JQueryPerformanceTracer");
                    perfomanceTracer.Begin("*** Render GetContainerById:");
                    perfomanceTracer.TraceInformation("Total seconds: " + ts1.TotalSeconds);
                    // Keys are the "ProcessControl:" and "processor.Process:" ids recorded in
                    // ProcessControl, each listed with its accumulated seconds.
                    foreach (string id in _performanceLogger.FullTime.Keys)
                    {
                        perfomanceTracer.TraceInformation(string.Format("id:[{0}], time:{1}", id, _performanceLogger.FullTime[id].TotalSeconds));
                    }
                    perfomanceTracer.End();
                }
            }
            catch { }

            _log.LogReturnValue("GetContainerByJSON", control);
            return control;
        }

        /// <summary>
        /// Sets the control and its children as read only.
        /// </summary>
        /// <param name="control">The control.</param>
        private void SetControlAsReadOnly(RenderControl control)
        {
            // set editable = 0
            ControlProperty property = control.GetControlProperty("editable");
            // Controls without an "editable" property are left as they are, but their children are
            // still visited.
            if (property != null)
            {
                property.Definition = "0";
            }

            ContainerControl container = control as ContainerControl;
            if (container != null)
            {
                // recursive call
                foreach (RenderControl c in container.ChildControls)
                {
                    // Recurses through every child, so the whole subtree under the template root
                    // ends up read-only.
                    this.SetControlAsReadOnly(c);
                }
            }
        }

        /// <summary>
        /// Processes the control.
        /// </summary>
        /// <param name="processor">The renderer processor.</param>
        /// <param name="control">The control.</param>
        /// <param name="baseXPathContext">The base X path context.</param>
        /// <param name="innerFormXPath">Xpath to an specific subform</param>
        /// <returns>Return if the control should be processed or not</returns>
        public bool ProcessControl(AbstractProcessor processor, BasicControl control, string baseXPathContext, string innerFormXPath, string metadataContainerXPath)
        {
            _log.LogParameters("ProcessControl", processor, control, baseXPathContext, innerFormXPath);

            string controlId;

            // RenderControls are timed under their render Guid, other controls under their
            // ToString text.
            if (control is RenderControl)
                controlId = ((RenderControl)control).GuidRender;
            else
                controlId = control.ToString();

            // Two timers per control: one covers the whole recursive call including children, the
            // other only the processor call. Both are closed under the same keys further down.
            _performanceLogger.StartTime("ProcessControl:" + controlId);

            _performanceLogger.StartTime("processor.Process:" + controlId);
            
            // hack para las reglas xpath context astore
            if (control.ParentControl is ContainerControl)
            {
                // Direct children of a Required container get that container's xpath as their
                // inner-form xpath. A Required container clears innerFormXPath and passes its
                // "xpath" property as metadataContainerXPath, so with xpath "lines" its children
                // are processed with inner xpath "lines". An inner xpath that is already set is
                // not overridden.
                if ((control.ParentControl as ContainerControl).RenderType == Prirenor.BusinessEntities.Forms.RenderType.Required &&
                    metadataContainerXPath.Length > 0 &&
                    innerFormXPath.Length == 0)
                {
                    innerFormXPath = metadataContainerXPath;
                }
            }


            // Unlike the start-form version, no per-control parameters are built from the context
            // values; only the three xpaths are passed.
            bool continueProcessing = processor.Process(control, baseXPathContext, innerFormXPath);

            _performanceLogger.CloseTime("processor.Process:" + controlId);

            //Process children
            ContainerControl container = control as ContainerControl;
            // Children are visited only when the processor accepted the container; a rejected
            // container keeps its children and is reported as rejected.
            if ((container != null) && (continueProcessing))
            {
                if (container.XmlDefinition.MetaValue != null)
                {
                    JSONObject metaData = new JSONObject(container.XmlDefinition.MetaValue);
                    if (metaData.has("xpath"))
                    {
                        string xPath = metaData.get("xpath").ToString();
                        innerFormXPath = XPathUtil.ConcatXPath(innerFormXPath, xPath);

                        // The metadata xpath is appended to both paths, so the metadata-container
                        // path keeps growing where innerFormXPath is later cleared by a Required
                        // container.
                        metadataContainerXPath = XPathUtil.ConcatXPath(metadataContainerXPath, xPath);
                    }
                }

                // si es un 'required container' (subformulario) sacar el xpath
                if (container.RenderType == Prirenor.BusinessEntities.Forms.RenderType.Required)
                {
                    innerFormXPath = "";
                    // This replaces the metadata path, including the part just appended, with the
                    // container's own "xpath" property, which the check at the top of the
                    // children's calls then uses.
                    metadataContainerXPath = (string)(XPathPropertyValue)control.GetPropertyValue("xpath");
                }

                List<BasicControl> childControls = new List<BasicControl>();

                // Changing xpath since the controls xml definition (metadata) could have an xpath propertie to concat with baseXPathContext
                foreach (BasicControl childControl in container.ChildControls)
                {
                    // Each child's call has already moved its descendants' validations, actions
                    // and strings into that child, so they move up one level per recursion.
                    if (this.ProcessControl(processor, childControl, baseXPathContext, innerFormXPath, metadataContainerXPath))
                    {
                        childControls.Add(childControl);

                        // check for internationalisation resource
                        ContainerControl childContainer = childControl as ContainerControl;
                        // Stays null unless the child is a container with an "xpath" metadata
                        // entry; contexts from leaf controls are then re-parented without a prefix
                        // from this level.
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
                            foreach (LString lString in childContainer.I18n.LStrings)
                            {
                                // Localized strings move up one level per call, so the root ends
                                // up with the strings of every accepted container.
                                container.I18n.LStrings.Add(lString);
                            }
                        }

                        RenderControl childRenderControl = childControl as RenderControl;
                        if (childRenderControl != null)
                        {
                            // check field validations
                            foreach (RuntimeValidation rtValidation in childRenderControl.Validations)
                            {
                                // concat the child xpath with control owner xpath of the validation
                                rtValidation.XpathContext = XPathUtil.ConcatXPath(propertyXPath, rtValidation.XpathContext);
                                // Context "street" under a child whose metadata xpath is "address"
                                // becomes ConcatXPath("address", "street") as it moves into this
                                // container.
                                container.Validations.Add(rtValidation);
                            }

                            // check field validations
                            foreach (RuntimeGridValidation serverValidation in childRenderControl.ServerValidations)
                            {
                                // concat the child xpath with control owner xpath of the validation
                                serverValidation.XpathContext = XPathUtil.ConcatXPath(propertyXPath, serverValidation.XpathContext);
                                container.ServerValidations.Add(serverValidation);
                            }

                            // check field actions
                            foreach (RuntimeAction rtAction in childRenderControl.Actions)
                            {
                                // concat the child xpath with control owner xpath of the validation
                                rtAction.XpathContext = XPathUtil.ConcatXPath(propertyXPath, rtAction.XpathContext);
                                container.Actions.Add(rtAction);
                            }

                            // clear validations from child to avoid multiple revalidations (holds validations in the parent container) 
                            childRenderControl.Validations.Clear();
                            // The lists are iterated without a null check here, so each accepted
                            // RenderControl must provide all three.
                            childRenderControl.Actions.Clear();
                            childRenderControl.ServerValidations.Clear();
                        }
                    }
                }

                // Only accepted children are kept, in their original order; buttons and search
                // results are not visited in this builder.
                container.ChildControls.Clear();
                container.ChildControls.AddRange(childControls);

                // A container left with no children is reported as rejected, so its parent drops
                // it in turn.
                if (container.ChildControls.Count == 0)
                {
                    continueProcessing = false;
                }
            }

            // Closed only when the call returns normally; the total includes the time spent on
            // every descendant.
            _performanceLogger.CloseTime("ProcessControl:" + controlId);
            return continueProcessing;
        }
    }
}
