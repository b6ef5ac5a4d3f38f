/*
 * Builds a form response by creating the response info, resolving the form container once,
 * optionally appending default buttons, and then letting the subclass fill the response context.
 * Subclasses supply the form GUID, the scope and the button list. Loading a form fetches its
 * control tree from metadata, can force every control to read-only, and walks the tree through a
 * processor. That walk prunes rejected controls and moves child validations and actions up to
 * their containers with prefixed xpaths. Timings are collected per control, and a trace is written
 * when processing exceeds a configured number of seconds.
 */
using System;
using System.Collections.Generic;
using PrireNor.Defs;
using PrireNor.Defs.Metadata;
using PrireNor.Defs.Validations.Runtime;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Util;
using PrireNor.WFES;
using PrireNor.WFES.ProcessEngine.Assignations;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using Prirenor.Settings;
using Prirenor.Trace;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.JSON;
using Prirenor.BusinessEntities.Forms;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.Response
{
    /// <summary>
    /// Base classes for form response builders
    /// </summary>
    public abstract class AbstractFormResponseBuilder : AbstractResponseBuilder
    {
        private static RenderTrace _log = new RenderTrace(typeof(AbstractFormResponseBuilder));
        /// <summary>
        /// Per-instance timing collector whose keys combine a step name with a form or control id,
        /// so every call on this builder adds to the same FullTime table that the slow-form trace
        /// dumps.
        /// </summary>
        PerformanceLogger _performanceLogger = new PerformanceLogger();

        /// <summary>
        /// Holds the resolved form; after the first GetDisplayContainer call it is never null,
        /// because a missing form falls back to an empty PageControl.
        /// </summary>
        protected ContainerControl _mainContainer;
        /// <summary>
        /// Guards GetDisplayContainer so the form is calculated only once per builder; later calls
        /// return _mainContainer unchanged.
        /// </summary>
        private bool _isDisplayFormSet = false;
        /// <summary>
        /// Passed to the ownership check and to every RenderProcessor; nothing in this class
        /// assigns it, so it stays null unless a subclass sets it.
        /// </summary>
        protected CWorkItem _currentWorkitem;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="requestInfo"></param>
        public AbstractFormResponseBuilder(RequestInfo requestInfo)
            : base(requestInfo)
        { }

        /// <summary>
        /// Builds the whole response
        /// </summary>
        public override void Build()
        {
            // All build steps run inside this BATime scope, which the using block disposes even
            // when a step throws.
            using (BATime bat = new BATime("BuildForm"))
            {
                // ResponseInfo must exist before BuildForm writes its Container, and
                // BuildResponseContext runs last so it sees the finished form and buttons.
                BuildResponseInfo();
                BuildForm();
                // Read back from ResponseInfo rather than _mainContainer, so an overriding
                // BuildForm that sets another container is honoured; it is null if no container
                // was set.
                RenderControl control = ((ResponseInfo)ResponseInfo).Container;

                bat.Define("FormGUID", this.GetGuidFormToDisplay());
                // True only when a container exists and its useCustomButtons property is non-null;
                // that value is cast to bool, so a non-bool value throws InvalidCastException.
                bool useCustomButtons = control != null && control.GetPropertyValue("useCustomButtons") != null ? (bool)control.GetPropertyValue("useCustomButtons") : false;
                // Default buttons are added only when the ownership manager approves the current
                // work item, the form does not ask for custom buttons, and the container is a
                // ContainerControl.
                if (ServiceLocator.GlobalLazyComponentForLegacyCode<ITakeOwnershipManager>.Service.IsEnabledShowButtonsReadOnlyModeAndAssignationModeIsEveryOne(this._currentWorkitem) && !useCustomButtons && control is ContainerControl)
                {
                    BuildDefaultButtons(control as ContainerControl);
                }
                BuildResponseContext();
            }
        }

        /// <summary>
        /// Makes the form
        /// </summary>
        protected virtual void BuildForm()
        {
            _log.LogParameters("BuildForm");
            ContainerControl container = GetDisplayContainer();
            if (container != null)
            {
                ((ResponseInfo)ResponseInfo).Container = container;
            }
        }

        /// <summary>
        /// Builds de ResponseInfo object
        /// </summary>
        protected virtual void BuildResponseInfo()
        {
            _log.LogParameters("BuildResponseInfo");
            // Replaces any earlier ResponseInfo; overrides must still leave a ResponseInfo,
            // because BuildForm and Build cast it.
            this.ResponseInfo = new Model.Response.ResponseInfo();
        }

        /// <summary>
        /// Called last by Build, after the form and any default buttons are in place.
        /// </summary>
        protected abstract void BuildResponseContext();

        #region Form methods

        /// <summary>
        /// Builds the display form for the current case
        /// </summary>
        /// <returns></returns>
        private ContainerControl GetDisplayContainer()
        {
            _log.LogParameters("GetDisplayContainer");

            try
            {
                // On repeat calls the GUID is not read again; the cached container is returned as
                // is.
                if (!_isDisplayFormSet)
                {
                    if (_log.IsInfoEnabled())
                    {
                        _log.LogInfo("The DisplayForm will be calculated");
                    }
                    string displayFormGuid = GetGuidFormToDisplay();
                    // A null GUID skips the metadata lookup and goes straight to the empty-form
                    // fallback.
                    if (displayFormGuid != null)
                    {
                        // An unknown GUID makes GetContainerById throw RenderException, which the
                        // catch below turns into an ApplicationException, so only a null GUID
                        // yields the empty form.
                        _mainContainer = GetContainerById(displayFormGuid, GetCurrentScope(), this._currentWorkitem, RequestInfo.XPathContext);
                    }

                    //Debug support: Sometimes we might have no form at all, because of metadata problems or processes based on
                    //entities only, so return at least an empty form
                    if (_mainContainer == null)
                    {
                        _mainContainer = new PageControl(null, null);
                    }

                    _isDisplayFormSet = true;
                }

                return _mainContainer;
            }
            catch (RenderException e)
            {
                // Only RenderException is wrapped, with the original as the inner exception; other
                // exception types pass through unchanged.
                throw new ApplicationException("Cannot get Container", e);
            }
        }

        /// <summary>
        /// Gets the render control that corresponds to the specified form id
        /// </summary>
        /// <param name="idBAForm"></param>
        /// <returns></returns>
        protected ContainerControl GetContainerById(string idBAForm, IScopeable scope, CWorkItem wi, string baseXPathContext)
        {
            _log.LogParameters("GetContainerById",idBAForm,scope,wi,baseXPathContext);
            _performanceLogger.StartTime("GetContainerById:" + idBAForm);

            // A new MetadataService with the default constructor is created on each call.
            MetadataService metadataService = new MetadataService();

            _performanceLogger.StartTime("GetFormByGuid:" + idBAForm);
            ContainerControl mainContainer = metadataService.GetFormByGuid(idBAForm);
            _performanceLogger.CloseTime("GetFormByGuid:" + idBAForm);

            // The lookup result is checked before any processing, so an unknown id never reaches
            // the processor.
            if (mainContainer == null)
            {
                throw new RenderException("Invalid Form id:" + idBAForm);
            }

            // The wall-clock span starts after the metadata fetch, so the slow-form threshold
            // covers only read-only marking and processing.
            DateTime startGetContainer = DateTime.Now;

            // Read-only marking runs before processing, so the processor already sees editable set
            // to "0".
            if (this.RequestInfo.DisplayFormAsReadOnly)
            {
                _performanceLogger.StartTime("SetControlAsReadOnly:" + idBAForm);
                this.SetControlAsReadOnly(mainContainer);
                _performanceLogger.CloseTime("SetControlAsReadOnly:" + idBAForm);
            }

            RenderProcessor processor = new RenderProcessor(scope, wi, RequestInfo.Credential);
            // The root is processed with empty inner and metadata xpaths; its boolean result is
            // ignored, so the root is returned even if the processor rejects it or every child is
            // pruned.
            ProcessControl(processor, mainContainer, baseXPathContext, string.Empty, string.Empty);
            DateTime endGetContainer = DateTime.Now;

            TimeSpan span = endGetContainer.Subtract(startGetContainer);

            _performanceLogger.CloseTime("GetContainerById:" + idBAForm);
            try
            {
                // Defaults to 5 seconds; for example, a setting of "10" traces only forms taking
                // more than 10 seconds, and a non-numeric setting throws inside the try, so no
                // trace is written.
                int maxTimeInSecondsToLog = 5;
                if (CSettingsFactory.Settings["JqueryMaxTimeInSecondsToLog"] != null)
                {
                    maxTimeInSecondsToLog = Convert.ToInt32(CSettingsFactory.Settings["JqueryMaxTimeInSecondsToLog"]);
                }

                if (span.TotalSeconds > maxTimeInSecondsToLog)
                {
                    string tData = "";
                    if (scope != null)
                    {
                        tData = string.Format("scopeId={0} ", scope.Id);
                    }
                    if (wi != null)
                    {
                        tData += string.Format("WorkItemId={0}", wi.Id);
                    }

                    // The named tracer receives every timing this builder has recorded so far,
                    // including entries from earlier calls on the same instance.
                    Tracer t = StandAloneTraceManager.Instance.GetStandAloneTrace("JQueryPerformanceTracer");
                    t.Begin("*** Render GetContainerById:" + idBAForm);

                    t.TraceInformation("Total seconds: " + span.TotalSeconds);

                    foreach (string key in _performanceLogger.FullTime.Keys)
                    {
                        t.TraceInformation(string.Format("id:[{0}], time:{1}", key, _performanceLogger.FullTime[key].TotalSeconds));
                    }

                    t.End();
                }
            }
            catch (Exception)
            {
            }
            _log.LogReturnValue("GetContainerById", mainContainer);

            return mainContainer;
        }
        #endregion


        /// <summary>
        /// Sets the render control and its childs to be viewed as readonly control
        /// </summary>
        /// <param name="control"></param>
        private void SetControlAsReadOnly(RenderControl control)
        {
            // Only controls that have an "editable" property get its definition set to "0"; the
            // walk recurses through ChildControls but does not touch Buttons.
            ControlProperty editProperty = control.GetControlProperty("editable");
            if (editProperty != null)
            {
                editProperty.Definition = "0";
            }

            if (control is ContainerControl)
            {
                ContainerControl container = control as ContainerControl;
                foreach (RenderControl childControl in container.ChildControls)
                {
                    this.SetControlAsReadOnly(childControl);
                }
            }
        }

        /// <summary>
        /// Adds the default form buttons
        /// </summary>
        /// <param name="form"></param>
        protected void BuildDefaultButtons(ContainerControl form)
        {
            _log.LogParameters("BuildDefaultButtons");
            // An empty list adds no buttons and creates no processor.
            List<ButtonType> buttons = GetFormButtons();
            if (buttons.Count > 0)
            {

                //Creates processor
                RenderProcessor processor = new RenderProcessor(GetCurrentScope(), _currentWorkitem, RequestInfo.Credential);

                //Apply processor
                foreach (PrireNor.Render.JQuery.Model.Controls.ButtonType buttonType in buttons)
                {
                    RenderControl control = ComplexPropertyValueAssembler.GetDefaultButton(buttonType);
                    // The processor's keep-or-drop result is ignored, so every listed button is
                    // added.
                    processor.Process(control, string.Empty, string.Empty);
                    form.Buttons.Add(control);
                }
            }
        }
        /// <summary>
        /// Gets the guid of the form to display
        /// </summary>
        /// <returns></returns>
        protected abstract string GetGuidFormToDisplay();

        /// <summary>
        /// Gets the current scope object
        /// </summary>
        /// <returns></returns>
        protected abstract IScopeable GetCurrentScope();

        /// <summary>
        /// Gets the buttons to add to the form
        /// </summary>
        /// <returns></returns>
        protected abstract List<ButtonType> GetFormButtons();

        /// <summary>
        /// Processes a control
        /// Return true if the control is part of xpathcontext and false in other way
        /// </summary>
        /// <param name="processor"></param>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool ProcessControl(AbstractProcessor processor, BasicControl control, string baseXPathContext, string innerFormXPath, string metadataContainerXPath)
        {
            _log.LogParameters("ProcessControl", processor, control, baseXPathContext, innerFormXPath);

            // Builds the id for timing keys: GuidRender for render controls and ToString
            // otherwise; controls with the same id share timing entries.
            string id = null;
            if (control is RenderControl)
            {
                id = ((RenderControl)control).GuidRender;
            }
            else
            {
                id = control.ToString();
            }
            _performanceLogger.StartTime("ProcessControl:" + id);
            _performanceLogger.StartTime("processor.Process:" + id);
            // The processor decides whether the control is kept; children are visited only when it
            // returns true.
            bool addControl = processor.Process(control, baseXPathContext, innerFormXPath);
            _performanceLogger.CloseTime("processor.Process:" + id);

            //Evaluates children controls only if the control is a container and it can be added
            if ((control is ContainerControl) && addControl)
            {
                ContainerControl container = control as ContainerControl;
                // Check the xpath for Metadata containers, Using the metada path
                if (container.XmlDefinition.MetaValue != null)
                {
                    // A container's meta JSON "xpath" is appended to both paths; the parameters
                    // are local strings, so the extension applies only to this container's
                    // subtree.
                    JSONObject meta = new JSONObject(container.XmlDefinition.MetaValue);
                    if (meta.has("xpath"))
                    {
                        string xpath = meta.get("xpath").ToString();
                        innerFormXPath = XPathUtil.ConcatXPath(innerFormXPath, xpath);
                        metadataContainerXPath = XPathUtil.ConcatXPath(metadataContainerXPath, xpath);
                    }
                }

                //Grid columns should have the RelatedEntityXpath instead
                //of xpath. They are actually ContainerControl objects
                if (container.RenderType == Prirenor.BusinessEntities.Forms.RenderType.GridColumn)
                {
                    // A grid column drops the inner form path and takes its metadata path from
                    // GetGridXpath, so its children resolve against the grid rather than the
                    // enclosing form.
                    innerFormXPath = string.Empty;
                    metadataContainerXPath = GetGridXpath(control);
                }

                // Collects the kept children in their original order; it replaces ChildControls
                // once the loop ends.
                List<BasicControl> newChilds = new List<BasicControl>();
                foreach (BasicControl childControl in container.ChildControls)
                {
                    // Depth-first recursion; a child container is kept only if the processor
                    // accepts it and at least one of its own children is kept.
                    if (ProcessControl(processor, childControl, baseXPathContext, innerFormXPath, metadataContainerXPath))
                    {
                        newChilds.Add(childControl);

                        ContainerControl childCon = childControl as ContainerControl;
                        // The child container's own meta xpath, used to prefix what is moved up
                        // from it; it stays null for non-container children.
                        string mtPath1 = null;
                        if (childCon != null)
                        {
                            if (childCon.XmlDefinition != null && childCon.XmlDefinition.MetaValue != null)
                            {
                                JSONObject meta = new JSONObject(childCon.XmlDefinition.MetaValue);
                                if (meta.has("xpath"))
                                {
                                    mtPath1 = meta.getString("xpath");
                                }
                            }

                            // The child's localized strings are copied to the parent without being
                            // removed, so each level passes its accumulated strings upward and the
                            // root ends up with those of every kept descendant.
                            foreach (LString currentLString in childCon.I18n.LStrings)
                            {
                                container.I18n.LStrings.Add(currentLString);
                            }
                        }

                        RenderControl childRend = childControl as RenderControl;
                        if (childRend != null)
                        {
                            // Validations, server validations and actions move to the parent with
                            // the child's meta xpath prefixed. For example, a validation "Amount"
                            // inside a child container whose meta xpath is "Invoice" becomes
                            // ConcatXPath("Invoice", "Amount"), and each level adds its own prefix
                            // as the item rises toward the root.
                            foreach (RuntimeValidation validation in childRend.Validations)
                            {
                                validation.XpathContext = XPathUtil.ConcatXPath(mtPath1, validation.XpathContext);
                                container.Validations.Add(validation);
                            }

                            foreach (RuntimeGridValidation validation in childRend.ServerValidations)
                            {
                                validation.XpathContext = XPathUtil.ConcatXPath(mtPath1, validation.XpathContext);
                                container.ServerValidations.Add(validation);
                            }

                            foreach (RuntimeAction action in childRend.Actions)
                            {
                                action.XpathContext = XPathUtil.ConcatXPath(mtPath1, action.XpathContext);
                                container.Actions.Add(action);
                            }
                            // Clearing the child's lists after copying keeps each validation and
                            // action on exactly one control.
                            childRend.Validations.Clear();
                            childRend.Actions.Clear();
                            childRend.ServerValidations.Clear();
                        }
                    }
                }

                // The children are replaced with only the kept ones.
                container.ChildControls.Clear();
                container.ChildControls.AddRange(newChilds);
                // A container left with no kept children reports false, so its own parent drops it
                // as well; for example, a section whose fields are all rejected disappears.
                if (container.ChildControls.Count == 0)
                {
                    addControl = false;
                }
            }

            _performanceLogger.CloseTime("ProcessControl:" + id);

            return addControl;
        }
    }
}
