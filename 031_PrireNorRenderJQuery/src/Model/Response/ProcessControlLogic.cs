/*
 * Walks a control tree for one request. An AbstractProcessor decides whether each control is
 * visible, and each container is pruned down to its visible children. ProcessControl calls
 * ProcessChildControls and ProcessButtons, and these call ProcessControl again for each child, so
 * the tree is processed depth-first. On the way down, the inner form xpath is extended from
 * container metadata or replaced by a grid's xpath. As children finish, their validations, grid
 * server validations, actions and localized strings are lifted into the parent container, and
 * matching server validations on the container and its page are marked visible or hidden.
 */
using System.Collections.Generic;
using PrireNor.Defs.Validations.Runtime;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Util;
using Prirenor.UtilCommon.JSON;
using Prirenor.BusinessEntities.Forms;
using PrireNor.Defs.Validations;
using PrireNor.Defs.Metadata;
using PrireNor.PAL.XPath;
using PrireNor.WFES;
using PrireNor.WFES.ProcessEngine.PlanBoard;
using Prirenor.UtilCommon;

namespace PrireNor.Render.JQuery.Model.Response
{
    internal class ProcessControlLogic
    {
        private readonly PerformanceLogger _performanceLogger;
        /// <summary>
        /// When false, non-container children are kept even if the processor reports them hidden;
        /// only containers are pruned.
        /// </summary>
        private readonly bool _removeNonContainerControls;
        private const string ALL_TYPE_PARAMETER_PREFIX = "all_";
        /// <summary>
        /// Per-control request parameters are keyed "p_{controlId}_name". Example: for control abc
        /// the key "p_abc_max" yields the parameter "max".
        /// </summary>
        private const string PARAMETER_KEY_FORMAT = "p_{0}_";

        public RequestInfo _requestInfo { get; private set; }

        public ProcessControlLogic(RequestInfo requestInfo, PerformanceLogger performanceLogger = null, bool removeNonContainerControls = true)
        {
            _requestInfo = requestInfo;
            _performanceLogger = performanceLogger ?? new PerformanceLogger();
            _removeNonContainerControls = removeNonContainerControls;
        }

        /// <summary>
        /// Builds the parameters one control receives from the request context values. A
        /// control-specific parameter wins over an all_ parameter with the same stripped name.
        /// </summary>
        internal static Dictionary<string, object> BuildControlParameters(IDictionary<string, object> contextValues, string controlId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            string paramKey = string.Format(PARAMETER_KEY_FORMAT, controlId);
            // Example: for control c1 with "p_c1_size"=3, "all_size"=9 and "all_mode"=1, the
            // result is size=3 and mode=1 in any key order. The control branch overwrites, while
            // the all_ branch only adds missing names. The all_ test uses Contains, so the prefix
            // is matched and removed wherever it appears in the key.
            foreach (KeyValuePair<string, object> param in contextValues)
            {
                if (param.Key.StartsWith(paramKey))
                {
                    parameters[param.Key.Replace(paramKey, string.Empty)] = param.Value;
                }
                if (param.Key.Contains(ALL_TYPE_PARAMETER_PREFIX))
                {
                    string paramTypeKey = param.Key.Replace(ALL_TYPE_PARAMETER_PREFIX, string.Empty);
                    if (!parameters.ContainsKey(paramTypeKey))
                    {
                        parameters.Add(paramTypeKey, param.Value);
                    }
                }
            }
            return parameters;
        }

        /// <summary>
        /// Returns the processor's visibility result, which is turned false when a non-dialog
        /// container ends up with no visible children. Render controls are identified by GuidRender
        /// and others by ToString, and that id keys both the parameters and the timing labels.
        /// </summary>
        public bool ProcessControl(AbstractProcessor processor, BasicControl control, string baseXPathContext, string innerFormXPath)
        {
            RenderControl renderControl = control as RenderControl;
            string controlId = renderControl != null ? renderControl.GuidRender : control.ToString();

            _performanceLogger.StartTime("ProcessControl:" + controlId);

            _performanceLogger.StartTime("processor.Process:" + controlId);

            var parameters = BuildControlParameters(_requestInfo.RequestContext.ContextValues, controlId);

            bool visibleControl = processor.Process(control, baseXPathContext, innerFormXPath, parameters);

            _performanceLogger.CloseTime("processor.Process:" + controlId);

            ContainerControl innerContainer = control as ContainerControl;

            // Hidden containers skip child and button processing, leaving their lists untouched.
            if (innerContainer != null && visibleControl)
            {
                if (innerContainer.XmlDefinition.MetaValue != null)
                {
                    //get Xpath from the information the container is
                    var containerMeta = new JSONObject(innerContainer.XmlDefinition.MetaValue);
                    // The container's meta xpath is appended to the inherited inner form xpath, so
                    // nested containers build up a cumulative path.
                    if (containerMeta.has("xpath"))
                    {
                        var innerFormXPathAux = containerMeta.get("xpath").ToString();
                        innerFormXPath = XPathUtil.ConcatXPath(innerFormXPath, innerFormXPathAux);
                    }
                }

                // A grid replaces the accumulated path with its own xpath plus filter instead of
                // appending to it, so a meta xpath applied just above is discarded for grids.
                if (innerContainer.RenderType == RenderType.GRID)
                {
                    innerFormXPath = GetGridXpath(control);
                }

                // This can turn visibleControl false when nothing inside the container remains
                // visible.
                visibleControl = ProcessChildControls(innerContainer, processor, baseXPathContext, innerFormXPath,
                                                      visibleControl);

                // Only an editable value equal to boolean false clears the buttons. It is checked
                // before ProcessButtons, so a read-only container ends up with no buttons.
                if (innerContainer.GetControlProperty("editable") != null && innerContainer.GetPropertyValue("editable").Equals(false) &&
                    innerContainer.Buttons != null)
                {
                    innerContainer.Buttons.Clear();
                }

                // Buttons are processed with the same inner xpath as the children, including any
                // grid adjustment.
                ProcessButtons(processor, baseXPathContext, innerFormXPath, innerContainer);

            }

            _performanceLogger.CloseTime("ProcessControl:" + controlId);

            return visibleControl;
        }

        /// <summary>
        /// Non-grid containers marked not editable are made read-only through their whole subtree
        /// before any child is processed. Each child is then processed and its server-validation
        /// visibility synced. Visible children have their validations, grid server validations and
        /// actions moved into this container, with each XpathContext prefixed by the child
        /// container's meta xpath.
        /// </summary>
        private bool ProcessChildControls(ContainerControl container, AbstractProcessor processor,
                                            string baseXPathContext, string innerFormXPath, bool continueProcessing)
        {
            List<BasicControl> visibleChildControls = new List<BasicControl>();

            if (container.RenderType != RenderType.GRID)
            {
                var editable = container.GetControlProperty("editable");

                if (editable != null && !System.Convert.ToBoolean(editable.Value))
                {
                    SetControlAsReadOnly(container);
                }
            }

            foreach (BasicControl innerControl in container.ChildControls)
            {
                bool visibleControl = ProcessControl(processor, innerControl, baseXPathContext, innerFormXPath);

                if (!_removeNonContainerControls)
                {
                    visibleControl = visibleControl || !(innerControl is ContainerControl);
                }

                UpdateValidationProperties(container, innerControl, visibleControl);

                if (visibleControl)
                {
                    visibleChildControls.Add(innerControl);

                    #region inner containers

                    ContainerControl innerContainer = innerControl as ContainerControl;
                    // Only a child container with a meta xpath sets context; otherwise null is
                    // passed as the prefix to ConcatXPath.
                    string context = null;
                    if (innerContainer != null)
                    {
                        if (innerContainer.XmlDefinition != null && innerContainer.XmlDefinition.MetaValue != null)
                        {
                            JSONObject containerMeta = new JSONObject(innerContainer.XmlDefinition.MetaValue);
                            if (containerMeta.has("xpath"))
                            {
                                context = containerMeta.getString("xpath");
                            }
                        }

                        // Copied rather than moved, so after recursion the outer container also
                        // holds the strings of every visible nested container.
                        foreach (LString item in innerContainer.I18n.LStrings)
                        {
                            container.I18n.LStrings.Add(item);
                        }
                    }

                    #endregion inner containers

                    #region form controls

                    var innerRenderControl = innerControl as RenderControl;
                    if (innerRenderControl != null)
                    {
                        #region validations

                        if (innerRenderControl.Validations != null)
                        {
                            foreach (RuntimeValidation item in innerRenderControl.Validations)
                            {
                                item.XpathContext = XPathUtil.ConcatXPath(context, item.XpathContext);
                                container.Validations.Add(item);
                            }
                            // The child container has already gathered its own children's items
                            // during its recursive ProcessControl. Clearing after copying moves
                            // each item up one level at a time, and the item's xpath gains each
                            // level's meta xpath. Example: "name" under a container with meta
                            // xpath "address" arrives here as ConcatXPath("address","name").
                            innerRenderControl.Validations.Clear();
                        }

                        #endregion validations

                        #region Grid Server Validations

                        if (innerRenderControl.ServerValidations != null)
                        {
                            foreach (RuntimeGridValidation item in innerRenderControl.ServerValidations)
                            {
                                item.XpathContext = XPathUtil.ConcatXPath(context, item.XpathContext);
                                container.ServerValidations.Add(item);
                            }    
                            innerRenderControl.ServerValidations.Clear();
                        }

                        #endregion Grid Server Validations

                        #region Actions

                        if (innerRenderControl.Actions != null)
                        {
                            foreach (RuntimeAction item in innerRenderControl.Actions)
                            {
                                item.XpathContext = XPathUtil.ConcatXPath(context, item.XpathContext);
                                container.Actions.Add(item);
                            }
                            innerRenderControl.Actions.Clear();
                        }

                        #endregion Actions
                    }

                    #endregion form controls
                }

            }

            // Replaces the child list in place with the visible children, keeping their original
            // order.
            container.ChildControls.Clear();

            container.ChildControls.AddRange(visibleChildControls);

            // An empty container reports itself hidden, except a DialogBox, which stays visible
            // with no children.
            if (container.ChildControls.Count == 0 && container.RenderType != RenderType.DialogBox)
            {
                continueProcessing = false;

            }

            return continueProcessing;
        }

        /// <summary>
        /// Sets editable on every control in the subtree except TABLE controls. A TABLE is left
        /// unchanged but still recurses, so its children are made read-only. TABS receive "1" and
        /// all other types "0", either by adding the property or by overwriting its Definition.
        /// </summary>
        public void SetControlAsReadOnly(RenderControl control)
        {
            var property = control.GetControlProperty("editable");

            if (control.RenderType != RenderType.TABLE)
            {
                var value = "0";
                if (control.RenderType == RenderType.TABS)
                {
                    value = "1";
                }

                if (property == null)
                {
                    control.AddProperty("editable", MetadataPropertyType.BOOLEAN, value);
                }
                else
                {
                    property.Definition = value;
                }
            }

            // table must propagate the editable info to its children
            var container = control as ContainerControl;

            if (container != null)
            {
                foreach (RenderControl childControl in container.ChildControls)
                {
                    SetControlAsReadOnly(childControl);
                }        
            }
        }

        #region Slow Implementation

        /// <summary>
        /// For a container child, UpdateProperties runs once per grandchild, always passing the
        /// container itself, and then recurses into each grandchild with the same flag. A hidden
        /// container therefore hides the server validations of its whole subtree. An empty
        /// container gets no update for itself, while a leaf gets exactly one.
        /// </summary>
        public void UpdateValidationProperties(ContainerControl container, BasicControl innerControl, bool visibleInnerControl)
        {
            var innerRenderControl = innerControl as RenderControl;
            var innerContainer = innerControl as ContainerControl;
            // Requires a PageControl ancestor, because UpdateProperties iterates
            // pageForm.ServerValidations and would throw on null.
            var pageForm = GetParentForm(innerControl);

            if (innerContainer != null)
            {
                foreach (BasicControl childInnerControl in innerContainer.ChildControls)
                {
                    UpdateProperties(container, pageForm, innerRenderControl, visibleInnerControl);
                    UpdateValidationProperties(container, childInnerControl, visibleInnerControl);
                }
            }
            else
            {
                UpdateProperties(container, pageForm, innerRenderControl, visibleInnerControl);
            }
        }

        private void ProcessButtons(AbstractProcessor processor, string baseXPathContext, string innerFormXPath, ContainerControl container)
        {
            var visibleChildButtons = new List<BasicControl>();

            foreach (BasicControl innerControl in container.Buttons)
            {
                bool visibleControl = ProcessControl(processor, innerControl, baseXPathContext, innerFormXPath);

                if (visibleControl)
                    visibleChildButtons.Add(innerControl);

            }

            container.Buttons.Clear();

            container.Buttons.AddRange(visibleChildButtons);
        }

        /// <summary>
        /// Sets Visible only on the first server validation whose GuidControl matches the control's
        /// GuidRender, in both the container's list and the page's list. A null render control
        /// changes nothing.
        /// </summary>
        private void UpdateProperties(ContainerControl container, PageControl pageForm, RenderControl innerRenderControl, bool visibleInnerControl)
        {
            foreach (var item in container.ServerValidations)
            {
                if (innerRenderControl != null && innerRenderControl.GuidRender == item.GuidControl)
                {
                    item.Visible = visibleInnerControl;
                    break;
                }
            }

            foreach (var item in pageForm.ServerValidations)
            {
                if (innerRenderControl != null && innerRenderControl.GuidRender == item.GuidControl)
                {
                    item.Visible = visibleInnerControl;
                    break;
                }
            }
        }

        /// <summary>
        /// Follows ParentControl links upward and returns the nearest PageControl, or null at the
        /// root; the argument itself is not tested.
        /// </summary>
        private PageControl GetParentForm(BasicControl container)
        {
            if (container.ParentControl != null)
            {
                if (container.ParentControl is PageControl)
                {
                    return container.ParentControl as PageControl;
                }
                return GetParentForm(container.ParentControl);
            }

            return null;
        }

        #endregion Slow Implementation

        #region Auxiliar Methods

        /// <summary>
        /// Gets the xpath from the grid
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        internal string GetGridXpath(BasicControl control)
        {
            // Example: xpath "orders" with filter "[status=1]" gives "orders[status=1]". A filter
            // starting with "ruleevaluatefilter" is not appended, and a missing filter leaves the
            // xpath as is.
            string xpath = (XPathPropertyValue)control.GetPropertyValue("xpath");

            string filter = control.GetPropertyValue("filter") != null ? control.GetPropertyValue("filter").ToString() : "";

            if (filter != string.Empty && !filter.StartsWith("ruleevaluatefilter"))
            {
                xpath += filter;
            }
            return xpath;
        }

        #endregion
    }
}
