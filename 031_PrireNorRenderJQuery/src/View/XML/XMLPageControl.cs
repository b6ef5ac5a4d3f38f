/*
 * Renders the page-level control as the root of the XML response. It adds the page's client-side
 * validations and actions to the container rendering, and each one carries a Condition tree built
 * from Simple and nested Complex expressions. The xpaths in conditions, dependencies, commands and
 * tokens are joined with the xpath context of the owning action or validation. The Validations and
 * Actions blocks are written only when the page has at least one entry.
 */
using System;

using Prirenor.Injection;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Util;
using PrireNor.Render.JQuery.View;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Defs.Validations.Runtime;
using PrireNor.Defs.Validations;
using PrireNor.PAL.XPath;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.View.XML
{
    /// <summary>
    /// Summary description for XMLPageControl.
    /// </summary>
    internal class XMLPageControl : XMLContainerControl
    {
        private static RenderTrace _log = new RenderTrace(typeof(XMLPageControl));

        public XMLPageControl(BasicControl jsonControl)
            : base(jsonControl)
        {

        }

        /// <summary>
        /// The output is a PrireNorResponse root wrapping a Form node, or a SearchForm node for the
        /// SEARCHFORM action. Inside it come the attributes first, then Validations, Actions and
        /// the inner controls in that order. Additional info, when a callback is set, is written
        /// after the form closes but still inside the root.
        /// </summary>
        public override void Render(RenderContext context)
        {
            _log.LogParameters("GetCode");

            // The context must be an XMLRenderContext; any other RenderContext makes this cast
            // throw.
            XMLRenderContext xmlContext = (XMLRenderContext)context;
            xmlContext.StartElement("PrireNorResponse");
            var formNodeName = xmlContext.Model.Action == PrireNor.Render.JQuery.Model.Actions.SEARCHFORM ? "SearchForm" : "Form";
            xmlContext.StartElement(formNodeName);
            RenderControlProperties(xmlContext);

            RenderValidations(xmlContext);

            RenderActions(xmlContext);

            RenderInnerControlXMLCode(xmlContext);
            // Closes the Form or SearchForm element, so the additional-info callback writes beside
            // it inside the root.
            xmlContext.EndElement();

            if (xmlContext.RenderAdditionalInfo != null)
            {
                // The callback receives the context and the root node's name, and runs only when
                // the context has one assigned.
                xmlContext.RenderAdditionalInfo(xmlContext, "PrireNorResponse");
            }

            xmlContext.EndElement();
        }

        private void RenderActions(XMLRenderContext xmlContext)
        {
            ContainerControl page = (ContainerControl)_jsonControl;

            // With no actions, no Actions element is written at all.
            if (page.Actions.Count > 0)
            {
                xmlContext.StartElement("Actions");
                foreach (RuntimeAction runtimeAction in page.Actions)
                {
                    xmlContext.StartElement("Action");
                    RenderCondition(xmlContext, runtimeAction.Condition, "Condition",
                                                    runtimeAction.XpathContext);

                    // ActionCommands is always written, and stays empty when the action has no
                    // command list.
                    xmlContext.StartElement("ActionCommands");

                    if (runtimeAction.Commands != null)
                    {
                        foreach (RuntimeActionCommand actionCommand in runtimeAction.Commands)
                        {
                            RenderActionCommand(xmlContext, actionCommand, runtimeAction.XpathContext);
                        }
                    }
                    xmlContext.EndElement();

                    xmlContext.StartElement("ElseActionCommands");
                    // A null else list is marked with automatic="true"; an empty, non-null list
                    // gives an empty element without that attribute.
                    if (runtimeAction.ElseActionCommands == null)
                    {
                        xmlContext.WriteAttribute("automatic", "true");
                    }
                    else
                    {
                        foreach (RuntimeActionCommand actionCommand in runtimeAction.ElseActionCommands)
                        {
                            RenderActionCommand(xmlContext, actionCommand, runtimeAction.XpathContext);
                        }
                    }
                    xmlContext.EndElement();

                    if (runtimeAction.Dependencies != null && runtimeAction.Dependencies.Count > 0)
                    {
                        xmlContext.StartElement("Dependencies");
                        foreach (string dependency in runtimeAction.Dependencies)
                        {
                            // Each dependency is written as a full path built from the action's
                            // xpath context.
                            string path = XPathUtil.concatXPath(runtimeAction.XpathContext, dependency);
                            xmlContext.WriteSingleElement("Dependency", path);
                        }
                        xmlContext.EndElement();
                    }

                    xmlContext.EndElement();
                }
                xmlContext.EndElement();
            }
        }

        /// <summary>
        /// XPath, Container and RenderId are optional children, while Argument, ArgumentType and
        /// Command are always written, in that order.
        /// </summary>
        private static void RenderActionCommand(XMLRenderContext xmlContext,
                                                RuntimeActionCommand actionCommand,
                                                string xpathContext)
        {
            xmlContext.StartElement("ActionCommand");

            if (actionCommand.Xpath != null)
            {
                var xpath = XPathUtil.concatXPath(xpathContext, actionCommand.Xpath);
                xmlContext.WriteSingleElement("XPath", xpath);
            }

            if (actionCommand.Container != null)
            {
                xmlContext.WriteSingleElement("Container", actionCommand.Container.ToString());
            }

            if (actionCommand.RenderId != null)
            {
                xmlContext.WriteSingleElement("RenderId", actionCommand.RenderId);
            }

            xmlContext.WriteSingleElement("Argument", actionCommand.Argument);
            xmlContext.WriteSingleElement("ArgumentType", actionCommand.ArgumentType);
            xmlContext.WriteSingleElement("Command", actionCommand.Command);

            xmlContext.EndElement();
        }

        private void RenderValidations(XMLRenderContext xmlContext)
        {
            ContainerControl page = (ContainerControl)_jsonControl;
            // The Validations element is opened whenever the page has validations, so it can end
            // up empty if every validation is filtered out below.
            if (page.Validations.Count > 0)
            {

                xmlContext.StartElement("Validations");
                foreach (RuntimeValidation runtimeValidation in page.Validations)
                {
                	//Solo renderizamos validaciones que no tienen un Managed as property, no server-side, ya que en el cliente no existen.
					if(!runtimeValidation.ManagedAsProperty && !runtimeValidation.IsServerValidation) 
					{
						xmlContext.StartElement("Validation");
						RenderCondition(xmlContext, runtimeValidation.Condition, "Condition",
														runtimeValidation.XpathContext);

						xmlContext.StartElement("ValidationCommand");
						xmlContext.WriteSingleElement("Focus", runtimeValidation.XpathFocus);
						// The message text is looked up for the current UI culture before its
						// token placeholders are rewritten.
						var message = RuntimeValidationUtil.GetLocalizedMessage(runtimeValidation, ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service, System.Threading.Thread.CurrentThread.CurrentUICulture);
						if (runtimeValidation.Tokens.Count > 0)
						{
							xmlContext.StartElement("Tokens");
							foreach (string token in runtimeValidation.Tokens)
							{
								string tokenPath = XPathUtil.ConcatXPath(runtimeValidation.XpathContext, token);
								// Each <token> placeholder in the message becomes <path>, where
								// path is the token joined with the validation's xpath context,
								// and that path is also listed as a Token element.
								message = message.Replace("<" + token + ">", "<" + tokenPath + ">");
								xmlContext.WriteSingleElement("Token", tokenPath);
							}

							xmlContext.EndElement();
						}
						// The Message is written after the Tokens block, so it already holds the
						// rewritten placeholders.
						xmlContext.WriteSingleElement("Message", message);

						xmlContext.EndElement();

						// Closes the Validation element; the line above closes ValidationCommand.
						xmlContext.EndElement();
					}
				}
				xmlContext.EndElement();
			}
		}

		private void RenderCondition(XMLRenderContext xmlContext, RuntimeCondition condition, string nodeName,
			string xpathContext)
		{
			xmlContext.StartElement(nodeName);

			// LogicalOperator is written when there is more than one expression, or when the
			// operator is literally "true" or "false"; a single expression with any other operator
			// omits it.
			if (condition.Expressions.Count > 1 
				|| condition.Operator == "true"
				|| condition.Operator == "false")
			{
				xmlContext.WriteAttribute("LogicalOperator", condition.Operator);
			}

			foreach (RuntimeAbstractExpression abstractExpression in condition.Expressions)
			{
				RuntimeCondition exp = abstractExpression as RuntimeCondition;
				RuntimeSimpleExpression exp2 = abstractExpression as RuntimeSimpleExpression;
				if (exp2 != null)
				{
					RenderSimpleExpression(xmlContext, exp2, xpathContext);
				}
				else
				{
					// Nested conditions recurse with the node name Complex and the same xpath
					// context, so the tree can be nested to any depth.
					RenderCondition(xmlContext, exp, "Complex", xpathContext);
				}
			}
			xmlContext.EndElement();
		}

		private static void RenderSimpleExpression(XMLRenderContext xmlContext,
												   RuntimeSimpleExpression simpleExpression, string xpathContext)
		{
			xmlContext.StartElement("Simple");

			// Each child is written only when its value is non-empty; these element names are
			// lower-case, unlike the rest of the output.
			if (!String.IsNullOrEmpty(simpleExpression.PropertyToUpdate))
			{
				xmlContext.WriteSingleElement("propertyToUpdate", simpleExpression.PropertyToUpdate);
			}

			if (!String.IsNullOrEmpty(simpleExpression.RenderId))
			{
				xmlContext.WriteSingleElement("renderId", simpleExpression.RenderId);
			}

			if (!String.IsNullOrEmpty(simpleExpression.Xpath))
			{
				string xpath = simpleExpression.Xpath;
				// The expression's xpath is joined with the context only when a context exists;
				// otherwise it is written as given.
				if (!String.IsNullOrEmpty(xpathContext))
				{
					xpath = XPathUtil.ConcatXPath(xpathContext, xpath);
				}
		
				xmlContext.WriteSingleElement("xpath", xpath);
			}
			if (!String.IsNullOrEmpty(simpleExpression.Operator))
			{
				xmlContext.WriteSingleElement("operator", simpleExpression.Operator);
			}
			if (!String.IsNullOrEmpty(simpleExpression.Argument))
			{
				xmlContext.WriteSingleElement("argument", simpleExpression.Argument);
			}
			if (!String.IsNullOrEmpty(simpleExpression.ArgumentType))
			{
				xmlContext.WriteSingleElement("argumentType", simpleExpression.ArgumentType);
			}

			xmlContext.EndElement();
		}
	}
}
