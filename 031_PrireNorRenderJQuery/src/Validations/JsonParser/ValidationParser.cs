/*
 * Turns runtime validations, conditions, actions and transitions into JSON objects for
 * browser-side evaluation. ParseValidation and ParseAction both hand their condition tree to
 * ParseCondition, which recurses through nested conditions and tags each child as "simple" or
 * "complex". Paths are joined to the rule's XPath context through XPathUtil.ConcatXPath, while ids
 * go through FixXpath, which joins them only when they contain "[]". ParseExpression is a static
 * shortcut into the XPath parser and is independent of the JSON methods.
 */
using System;
using PrireNor.Defs.Validations.Runtime;
using Prirenor.UtilCommon.JSON;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;


namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    public class ValidationParser
    {
        #region expression parsing

        /// <summary>
        /// Parses a string xpath to an internal xpath model
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static object ParseExpression(string expression, string xpathContext)
        {
            return JsonParserUtil.evaluateXPath(expression, xpathContext);
        }

        #endregion

        #region Message Action parsing

        /// <summary>
        /// Parse a Validation schema entity, into a browser side internal model.
        /// </summary>
        /// <param name="validation"></param>
        /// <returns></returns>
        public JSONObject ParseValidation(RuntimeValidation validation)
        {
            JSONObject result = new JSONObject();

            JSONObject focus = new JSONObject();

            // The condition tree is parsed with the validation's own XPath context, so every path
            // inside it is resolved against the same context as the focus.
            JSONObject condition = ParseCondition(validation.Condition, validation.XpathContext);

            // The resource catalog is resolved from the global service locator on each call, and
            // the message is localized for the current thread's UI culture.
            var resourceService = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service;
            string alertMessage = RuntimeValidationUtil.GetLocalizedMessage(validation, resourceService, System.Threading.Thread.CurrentThread.CurrentUICulture);

            // The field to focus is the focus path joined to the validation's context.
            focus.put( "focus", PrireNor.PAL.XPath.XPathUtil.ConcatXPath(validation.XpathContext, validation.XpathFocus));

            if (validation.Tokens.Count > 0)
            {
            	JSONArray tokens = new JSONArray();
                foreach(string token in validation.Tokens) 
                {
                    string tXpath = PrireNor.PAL.XPath.XPathUtil.ConcatXPath(validation.XpathContext, token);

                    // Each "<token>" placeholder in the message is rewritten as "<full path>",
                    // using the same joined path that is added to the tokens array, so the browser
                    // can match placeholders to fields; Replace changes every occurrence.
                    alertMessage = alertMessage.Replace("<" + token + ">", "<" + tXpath + ">");

                    tokens.put(tXpath);
                }

                // The "tokens" key is written only when the validation has at least one token.
                focus.put("tokens", tokens);
            }

            focus.put("message", alertMessage);

            result.put("conditions", condition);
			result.put("validationCommand", focus);
            result.put("enabled", validation.Enabled);
            
            return result;
        }

        /// <summary>
        /// Parses condition with the validations logic
        /// NOTE: the logical operator is only written when the element has more than one
        /// child or the operator is a "true" or "false" value
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public JSONObject ParseCondition(RuntimeCondition condition, string xpathContext)
        {
            JSONObject result = new JSONObject();

            // The operator is written only for more than one child expression or for the constants
            // "true" and "false"; a single-child "and" condition, for example, is emitted without
            // an operator.
            if (condition.Expressions.Count > 1 || condition.Operator == "true" || condition.Operator == "false")
            {
                result.put("operator", condition.Operator);
            }

            JSONArray array = new JSONArray();

            foreach (RuntimeAbstractExpression childChild in condition.Expressions)
            {
                // Each child is tried as a simple expression first, then as a nested condition;
                // any other expression type stops parsing with ApplicationException.
                RuntimeCondition childValidation = childChild as RuntimeCondition;
                RuntimeSimpleExpression simpleExpression = childChild as RuntimeSimpleExpression;
                if (simpleExpression != null)
                {
                    JSONObject validation = new JSONObject();

                    // Every property is written only when non-empty, so the JSON for a simple
                    // expression carries only the keys that have values.
                    if (!string.IsNullOrEmpty(simpleExpression.PropertyToUpdate))
                    {
                        validation.put("propertyToUpdate", simpleExpression.PropertyToUpdate);
                    }

                    if (!string.IsNullOrEmpty(simpleExpression.RenderId))
                    {
                        // Ids go through FixXpath, so only ids containing "[]" are joined to the
                        // context.
                        string renderId = this.FixXpath( simpleExpression.RenderId, xpathContext);

                        validation.put("renderId", renderId);
                    }
                    
                    if (!string.IsNullOrEmpty(simpleExpression.ContainerId))
                    {
                        string containerId = this.FixXpath(simpleExpression.ContainerId, xpathContext);

                        validation.put("containerId", containerId);
                    }
                    
                    if (!string.IsNullOrEmpty(simpleExpression.Xpath))
                    {
                        string value2 = simpleExpression.Xpath;
                        // Unlike ids, the expression path is always joined when a context is
                        // given, whether or not it contains "[]".
                        if (!string.IsNullOrEmpty(xpathContext))
                        {
                            value2 = PrireNor.PAL.XPath.XPathUtil.ConcatXPath(xpathContext, value2);
                        }

                        validation.put("xpath", value2);
                    }

                    if (!string.IsNullOrEmpty(simpleExpression.Operator))
                    {
                        validation.put("operator", simpleExpression.Operator);
                    }

                    if (!string.IsNullOrEmpty(simpleExpression.ArgumentType))
                    {
                        validation.put("argumentType", simpleExpression.ArgumentType);
                        // An argument is written only together with its type; an argument whose
                        // type is empty is dropped.
                        if (!string.IsNullOrEmpty(simpleExpression.Argument))
                        {
                            string valArgArgumentDefValue = simpleExpression.Argument;
                            // Only arguments of type "xpath" are joined to the context; literal
                            // arguments are sent unchanged.
                            if (simpleExpression.ArgumentType == "xpath" && !string.IsNullOrEmpty(xpathContext))
                            {
                                valArgArgumentDefValue = PrireNor.PAL.XPath.XPathUtil.ConcatXPath(xpathContext, valArgArgumentDefValue);
                            }

                            validation.put("argument", valArgArgumentDefValue);
                        }
                    }

                    JSONObject valCondition = new JSONObject();
                    valCondition.put("simple", validation);

                    array.put(valCondition);
                }
                else if (childValidation != null)
                {
                    // Nested conditions recurse with the same context, so the depth of the JSON
                    // follows the depth of the condition tree.
                    JSONObject valChildValidation = ParseCondition(childValidation, xpathContext);

                    JSONObject valCondition = new JSONObject();
                    valCondition.put("complex", valChildValidation);

                    array.put(valCondition);
                }
                else
                {
                    throw new ApplicationException("Unable to parse condition");
                }
            }

            result.put("expressions", array);
            return result;
        }
        #endregion
        
        #region Action parsing
        
        /// <summary>
        /// Parse the action, optionally having else commands
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public JSONObject ParseAction(RuntimeAction action)
        {
            JSONObject result = new JSONObject();
            JSONArray commands = new JSONArray();
            JSONArray dependencies = new JSONArray();

            // The action's condition is parsed with the action's own context, which is also used
            // for its commands and dependencies.
            JSONObject conditions = this.ParseCondition(action.Condition, action.XpathContext);

            if (action.Commands != null)
            {
                foreach (RuntimeActionCommand command in action.Commands)
                {
                    // Commands receive the action's render id as the fallback target for commands
                    // with neither path nor container.
                    JSONObject commandTo = ParseActionCommand(command, action.XpathContext, action.Render);
                    commands.put(commandTo);
                }
            }

            if (action.Dependencies != null)
            {
                foreach (string dependency in action.Dependencies)
                {
                    // Path dependencies are always joined to the context, while dependencies by id
                    // below are joined only when they contain "[]".
                    dependencies.put(PrireNor.PAL.XPath.XPathUtil.ConcatXPath(action.XpathContext, dependency));
                }
            }

            if (action.DependenciesById != null)
            {
	            foreach (string dependency in action.DependenciesById)
	            {
                    dependencies.put( this.FixXpath(dependency, action.XpathContext));
	            }
            }

            result.put("conditions", conditions);
            result.put("commands", commands);
            result.put("dependencies", dependencies);

            // The "elseCommands" key is present only when the else list is not null; an empty list
            // still produces an empty array.
            if (action.ElseActionCommands != null)
            {
                JSONArray elseCommands = new JSONArray();
                foreach (RuntimeActionCommand command in action.ElseActionCommands)
                {
                    JSONObject commandTo = ParseActionCommand(command, action.XpathContext, action.Render);
                    elseCommands.put(commandTo);
                }
                result.put("elseCommands", elseCommands);
            }

            result.put("enabled", action.Enabled);
            return result;
        }

        /// <summary>
        /// Parses an action command
        /// </summary>
        /// <param name="actionCommand"></param>
        /// <param name="renderId"></param>
        /// <returns></returns>
        private static JSONObject ParseActionCommand(RuntimeActionCommand actionCommand, string xpathContext, string renderId)
        {
            JSONObject builder = new JSONObject();
            // The target is chosen in order: a command path, joined to the context, wins;
            // otherwise the container; otherwise the render id of the owning action.
            if (actionCommand.Xpath != null)
            {
                builder.put("xpath", PrireNor.PAL.XPath.XPathUtil.ConcatXPath(xpathContext,actionCommand.Xpath));
            }
            else
            {
                if (actionCommand.Container != null)
                {
                    builder.put("container", actionCommand.Container);
                }
                else
                {
                    builder.put("renderId", renderId);
                }
            }

            //Add renderId and containerId if they are not null
            if (actionCommand.RenderId != null)
            {
                // Written after the fallback target, so when both are set the command's own
                // RenderId is the later put under "renderId".
                builder.put("renderId", actionCommand.RenderId);
            }

            if (actionCommand.ContainerId != null)
            {
                builder.put("containerId", actionCommand.ContainerId);
            }

            // These three keys are written on every command, even when their values are null.
            builder.put("command", actionCommand.Command);
            builder.put("argument", actionCommand.Argument);
            builder.put("argumentType", actionCommand.ArgumentType);

            
            if (!string.IsNullOrEmpty(actionCommand.ControlType))
            {
                builder.put("controlType", actionCommand.ControlType);
            }

            if (xpathContext != null)
            {
                // The context is sent for every command except "refresh", and not at all when the
                // context is null.
                if (actionCommand.Command != "refresh") builder.put("xpathContext", xpathContext);
            }

            return builder;
        }

        #endregion

		#region Tansitions
        public JSONObject ParseTransition(PrireNor.Render.JQuery.Model.Controls.Transitions transition)
        {
            JSONObject jsonAction = new JSONObject();

            jsonAction.put("id", transition.Id);
            jsonAction.put("displayName", transition.DisplayName);
            // IsDefault is sent as the lowercase string "true" or "false" rather than a JSON
            // boolean.
            jsonAction.put("isDefault", transition.IsDefault.ToString().ToLower());

            return jsonAction;
        }

		#endregion

        #region private methods
        /// <summary>
        /// Fix XPath according to the context
        /// </summary>
        /// <param name="renderId"></param>
        /// <param name="xpathContext"></param>
        /// <returns></returns>
        private string FixXpath(string renderId, string xpathContext)
        {
            string computedId = renderId;
            // Only ids containing "[]" are treated as context-relative; a plain id such as
            // "field1" is returned unchanged.
            if (computedId.Contains("[]"))
            {
                computedId = PrireNor.PAL.XPath.XPathUtil.ConcatXPath(xpathContext, renderId);
            }

            return computedId;
        }

        #endregion
    }
}
