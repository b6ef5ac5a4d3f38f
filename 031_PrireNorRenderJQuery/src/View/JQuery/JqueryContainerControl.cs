/*
 * Renders a container control and its children as one JSON node. GetRenderJquery builds the base
 * node under the control-type key and adds an "elements" array from each inner control's own
 * render output. On REFRESH requests only, it also adds "validations" and "actions" arrays
 * produced by ValidationParser. Inner controls, buttons and transitions are filled through the Add
 * methods before rendering. This class renders only the inner controls; JqueryPageControl renders
 * the buttons and transitions.
 */
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Response;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Util;
using Prirenor.BusinessEntities.Forms;
using Prirenor.UtilCommon.JSON;
using PrireNor.Render.JQuery.Validations.JsonParser;
using System;
using System.Collections.Generic;

namespace PrireNor.Render.JQuery.View.JQuery
{
    internal class JqueryContainerControl : JqueryControl, ViewContainerControl
    {
        private static RenderTrace _log = new RenderTrace(typeof(JqueryContainerControl));
        private List<JqueryControl> _innerControls = new List<JqueryControl>();
        protected List<JqueryControl> _buttons = new List<JqueryControl>();
        protected List<Transitions> _transitions = new List<Transitions>();

        public JqueryContainerControl(BasicControl jsonConrol, String controlType) : base(jsonConrol, controlType)
        {
        }

        public List<JqueryControl> InnerControls
        {
            get { return _innerControls; }
        }

        public List<JqueryControl> Buttons
        {
            get { return _buttons; }
        }

        public List<Transitions> Transitions
        {
            get { return _transitions; }
        }

        public String ProcessPath {get;set;}

        /// <summary>
        /// Returns null when the container has no validations, so the caller leaves the key out. If
        /// every validation is skipped by the filter, the result is an empty array instead.
        /// </summary>
        private JSONArray GetValidations()
        {
            JSONArray validationNode = null;
            var validations = ((ContainerControl)_jsonControl).Validations;
            var parser = new ValidationParser();

            if (validations.Count > 0)
            {
                validationNode = new JSONArray();
                foreach (var validation in validations)
                {
                    //Ignore managed validations
                    if (!validation.ManagedAsProperty && !validation.IsServerValidation) {
                        var validationJsonNode = parser.ParseValidation(validation);
                        validationNode.put(validationJsonNode);
                    }
                }
            }
            return validationNode;
        }

        /// <summary>
        /// Returns null when there are no actions. When the control has an async xpath container,
        /// each action's XpathContext is rewritten in place on the action object before it is
        /// parsed.
        /// </summary>
        private JSONArray GetActions()
        {
            var actions = ((ContainerControl)_jsonControl).Actions;
            JSONArray actionNode = null;
            var parser = new ValidationParser();

            if (actions.Count > 0)
            {
                actionNode = new JSONArray();
                foreach (var action in actions)
                {
                    //Pass async container info
                    if (_jsonControl.AsyncXpathContainer != null)
                    {
                        // With container "a.b": an empty context becomes "a.b", "c" becomes
                        // "a.b.c", and "a.b.c" stays as is. A context already prefixed is left
                        // alone, so rendering again does not prefix it twice.
                        if (string.IsNullOrEmpty(action.XpathContext))
                            action.XpathContext = _jsonControl.AsyncXpathContainer;
                        else if (!action.XpathContext.StartsWith(_jsonControl.AsyncXpathContainer))
                            action.XpathContext = _jsonControl.AsyncXpathContainer + "." + action.XpathContext;
                    }

                    var actionJsonNode = parser.ParseAction(action);
                    actionNode.put(actionJsonNode);
                }
            }
            return actionNode;
        }

        /// <summary>
        /// Each child renders with this container's Context. GetRenderJquery sets that Context
        /// through its base call before it calls this method.
        /// </summary>
        protected JSONArray GetInnerControls()
        {
            _log.LogParameters("GetInnerControls");

            var innerControlsNode = new JSONArray();
            foreach (var innerControl in _innerControls)
            {
                var innerControlNode = ((JqueryControl)innerControl).GetRenderJquery(Context);
                innerControlsNode.put(innerControlNode);
            }
            return innerControlsNode;
        }

        public override JSONObject GetRenderJquery(RenderContext context)
        {
            _log.LogParameters("GetRenderJquery");

            // The base call stores the context and builds {ControlType: {properties}}. It must run
            // first because GetInnerControls reads Context.
            var renderOutput = base.GetRenderJquery(context);

            // node is the inner object under ControlType, so "elements", "validations" and
            // "actions" sit next to "properties".
            var node = renderOutput.getJSONObject(ControlType);
            var innerControlsNode = GetInnerControls();

            node.put("elements", innerControlsNode);

            //Render validations only for refresh, then client has loaded validations in a previous request
            if (context.Model.Action == Actions.REFRESH) {
                var validationsNode = GetValidations();
                // Each key is added only when its helper returns an array, that is, when the
                // control has at least one validation or action.
                if (validationsNode != null) node.put("validations", validationsNode);

                var actionsNode = GetActions();
                if (actionsNode != null) node.put("actions", actionsNode);
            }


            return renderOutput;
        }

        public void AddInnerControl(ViewControl innerControl)
        {
            // Casts to JqueryControl, so any other ViewControl throws InvalidCastException here
            // rather than at render time.
            InnerControls.Add((JqueryControl)innerControl);
        }

        public void AddButton(ViewControl button)
        {
            Buttons.Add((JqueryControl)button);
        }

        public void AddTransition(Transitions transitions)
        {
            Transitions.Add(transitions);
        }
    }
}
