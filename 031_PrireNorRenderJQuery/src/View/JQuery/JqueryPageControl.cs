/*
 * Renders a page as the top-level form JSON; JquerySearchFormControl reuses it for search forms.
 * It extends the container output with validations and actions on every request, not only on
 * refresh. It also adds buttons, transitions and the process path, plus cache and read-only
 * details from a PrireNorRenderContext model. The outer object also gets a "type" key holding the
 * container type the factory chose.
 */
using PrireNor.Authentication;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Util;
using Prirenor.UtilCommon.JSON;
using PrireNor.Render.JQuery.Validations.JsonParser;
using System;

namespace PrireNor.Render.JQuery.View.JQuery
{
    internal class JqueryPageControl : JqueryContainerControl
    {
        private static RenderTrace _log = new RenderTrace(typeof(JqueryPageControl));          
        public JqueryPageControl(BasicControl jsonControl, String controlType, String containerType = "form")
            : base(jsonControl, controlType)
        {
            this._containerType = containerType;
        }

        /// <summary>
        /// Reads validations from the PageControl and runs on every render, unlike the container's
        /// private version, which runs only on REFRESH. Returns null when the page has none.
        /// </summary>
        private JSONArray GetValidations()
        {
            JSONArray validationNode = null;
            var validations = ((PageControl)_jsonControl).Validations;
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
        /// Unlike the container version, actions here are parsed as they are, without the async
        /// xpath prefixing.
        /// </summary>
        private JSONArray GetActions()
        {
            var actions = ((PageControl)_jsonControl).Actions;
            JSONArray actionNode = null;
            var parser = new ValidationParser();

            if (actions.Count > 0)
            {
                actionNode = new JSONArray();
                foreach (var action in actions)
                {
                    var actionJsonNode = parser.ParseAction(action);
                    actionNode.put(actionJsonNode);
                }
            }
            return actionNode;
        }

        private string _containerType;

        /// <summary>
        /// Always returns an array, possibly empty, so the "buttons" key is always present in the
        /// output.
        /// </summary>
        private JSONArray GetButtons()
        {
            _log.LogParameters("GetButtons");

            var buttonsNOde = new JSONArray();
            foreach (var button in _buttons)
            {
                var innerControlNode = ((JqueryControl)button).GetRenderJquery(Context);
                buttonsNOde.put(innerControlNode);
            }
            
            return buttonsNOde;
        }

        private JSONArray GetTransitions()
        {
            _log.LogParameters("GetTransitions");

            // Null when there are no transitions, so the key is left out.
            if (_transitions.Count == 0)
                return null;

            var transitionsNode = new JSONArray();
            var parser = new ValidationParser();

            foreach (var transition in _transitions) {
                var transitionNode = parser.ParseTransition(transition);
                transitionsNode.put(transitionNode);
            }

            return transitionsNode;
        }

        public override JSONObject GetRenderJquery(RenderContext context)
        {
            _log.LogParameters("GetRenderJquery");

            var node = base.GetRenderJquery(context);

            // The same inner object the base put under ControlType; keys added here go inside it.
            // The "type" key at the end goes on the outer object, for example {"form": {...},
            // "type": "form"}.
            var innerNode = (JSONObject) node.get(ControlType);

            var validationsNode = GetValidations();
            if (validationsNode != null) innerNode.put("validations", validationsNode);

            var actionsNode = GetActions();
            if (actionsNode != null) innerNode.put("actions", actionsNode);

            var buttonsNode = GetButtons();

            if (buttonsNode != null) innerNode.put("buttons", buttonsNode);

            var transitionsNode = GetTransitions();
            if (transitionsNode != null) innerNode.put("transitions", transitionsNode);

            if (!String.IsNullOrEmpty(ProcessPath))
            {
                innerNode.put("processPath", ProcessPath);
            }

            PrireNorRenderContext bzContext = context as PrireNorRenderContext;
            if (bzContext != null && bzContext.Model != null)
            {
                // Offline loads skip session and cache data. Otherwise sessionId is written as an
                // empty string, and the page cache manager persists the context to produce
                // pageCacheId. _context is the same context the base call stored.
                if (bzContext.Model.Action != Model.Actions.LOADFORMOFFLINE)
                {
                    innerNode.put("sessionId", string.Empty);
                    innerNode.put("pageCacheId", PageCacheFactory.GetCurrentManager().PersistCacheId((PrireNorRenderContext)_context));
                    if (_context?.Model?.ResponseInfo?.ResponseContext?.DataChangeSet != null)
                    {
                        innerNode.put("dataChangesetVersion", _context.Model.ResponseInfo.ResponseContext.DataChangeSet);
                    }
                }

                // Sent as the string "true", not a boolean, and only when the request asks for a
                // read-only display.
                if (bzContext.Model.RequestInfo != null && bzContext.Model.RequestInfo.DisplayFormAsReadOnly)
                    innerNode.put("displayAsReadOnly", "true");
            }

            node.put("type", _containerType);

            return node;
        }
    }
}
