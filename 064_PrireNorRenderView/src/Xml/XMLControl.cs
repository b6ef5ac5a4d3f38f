/*
 * Base XML renderer for form controls. It writes a control's layout attributes onto the element a
 * subclass has opened, then appends ClientValidations, Behaviours and Actions child sections. Each
 * section trims the control's Xpath to its parent prefix. When that prefix is not empty, it passes
 * the prefix, the expression and the context's HtRenderXpaths (which ContextFactory fills with
 * every leaf control Xpath) to RenderExpressionHelper.Parse and writes the result as CDATA.
 * Attributes must be written before these sections, because the XmlTextWriter behind
 * XMLRenderContext rejects attributes once element content has started. A source that is not a
 * Control produces none of this output.
 */
using System;
using PrireNor.Render.Controls;
using Prirenor.BusinessEntities.Forms;
using PrireNor.Render.Util;

namespace PrireNor.Render.View.Xml
{
    /// <summary>
    /// Every render method reads its source through the inherited Control property and casts the
    /// RenderContext to XMLRenderContext, so any other context type fails with
    /// InvalidCastException.
    /// </summary>
    [Serializable]
    public abstract class XMLControl : ControlRender
    {
        public XMLControl(GenericControl genericControl)
            : base (genericControl)
        {
        }

        private XMLPage _parentPage;

        /// <summary>
        /// Gets or sets the parent page.
        /// </summary>
        /// <value>The parent page.</value>
        public XMLPage ParentPage
        {
            get { return this._parentPage; }
            set { this._parentPage = value; }
        }

        /// <summary>
        /// Renders the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Render(RenderContext context)
        {            
            // Render writes no element of its own, so the caller or subclass must already have one
            // open. RenderAttributes must come first, because the three section methods open child
            // elements, and after that the writer accepts no more attributes on this element.
            XMLRenderContext renderContext = (XMLRenderContext)context;

            //Renders attributes, validations, behaviours and actions only if the control is not a container
            if (this.Control is Control)
            {
                this.RenderAttributes(renderContext);
                this.RenderValidations(renderContext);
                this.RenderBehaviours(renderContext);
                this.RenderActions(renderContext);
            }
        }

        /// <summary>
        /// Renders the attributes
        /// </summary>
        /// <param name="context">Rendering context</param>
        public virtual void RenderAttributes(RenderContext context)
        {
            // Each value goes through WriteAttribute, which trims it and drops null or blank
            // results, so a null Description or HelpText leaves no attribute at all.
            XMLRenderContext renderContext = (XMLRenderContext)context;

            if (this.Control is Control)
            {
                Control control = (Control)this.Control;
                
                // Rendering Control Properties
                renderContext.WriteAttribute("RenderId", Convert.ToString(control.Id));
                
                //Calculates the DisplayName
                renderContext.WriteAttribute("DisplayName", control.DisplayName);

                //Adds the Required attribute
                renderContext.WriteAttribute("Required", Convert.ToString(control.Required));

                //Adds the Editable attribute
                renderContext.WriteAttribute("Editable", Convert.ToString(control.Editable));

                //Adds the Xpath attribute
                renderContext.WriteAttribute("XPath", control.Xpath);

                //Adds the Description attribute
                renderContext.WriteAttribute("Description", control.Description);

                //Adds the HelpText attribute
                renderContext.WriteAttribute("HelpText", control.HelpText);

                //Writes the label attributes
                renderContext.WriteAttribute("LabelAlign", this.getAlignText(control.LabelAlign));
                // LabelWidth is passed as it is, whereas ValueWidth below goes through
                // Convert.ToString first.
                renderContext.WriteAttribute("LabelWidth", control.LabelWidth);
                
                //Adds the Linebreak attribute
                renderContext.WriteAttribute("LineBreak", Convert.ToString(control.LineBreak));

                //Calculates the value alignment
                renderContext.WriteAttribute("ValueAlign", this.getAlignText(control.ValueAlign));
                renderContext.WriteAttribute("ValueWidth", Convert.ToString(control.ValueWidth));

                // Adds the DisplayOption (DisplayText, DisplayLabel, DisplayBoth) attribute
                DisplayType displayType = control.DisplayType;
                // DisplayType is written by its enum member name through ToString, so the
                // attribute text follows the enum's member names.
                renderContext.WriteAttribute("DisplayOption", displayType.ToString());

                // Adds the ColSpan in the views
                renderContext.WriteAttribute("ColSpan", Convert.ToString(control.ColSpan));
            }
        }

        /// <summary>
        /// Renders the validations
        /// </summary>
        /// <param name="context">Rendering context</param>
        public virtual void RenderValidations(XMLRenderContext context)
        {
            // When there are no validations the whole section is skipped and no empty
            // ClientValidations element is produced. Sort reorders the control's own list in place
            // by Id, so the list stays in that order after rendering.
            if (this.Control is Control && ((Control)this.Control).ClientValidations.Count > 0)
            {
                //First sort them to get the right order
                ((Control)this.Control).ClientValidations.Sort(
                delegate(ValidationExpression ve1, ValidationExpression ve2)
                { return ve1.Id.CompareTo(ve2.Id); }
                );

                //Get the control xpath
                string xpath = ((Control)this.Control).Xpath;
                // Keeps the Xpath up to and including its last dot as a prefix. For example, the
                // last dot of "Form.Case.Name" is at index 9, so the prefix becomes "Form.Case.".
                // A null Xpath, one with no dot, or one whose last dot is at index 0 or 1 gives an
                // empty prefix.
                if (xpath != null && xpath.LastIndexOf(".") > 1)
                {
                    xpath = xpath.Substring(0, xpath.LastIndexOf(".") + 1);
                }
                else
                {
                    xpath = string.Empty;
                }
                
                //Renders all the validations
                context.StartElement("ClientValidations");
                // Each ValidationExpression becomes a ClientValidation element whose Message
                // attribute is written before its Expression child opens.
                for (int i = 0; i < ((Control)this.Control).ClientValidations.Count; i++)
                {
                    ValidationExpression ve = ((Control)this.Control).ClientValidations[i];

                    context.StartElement("ClientValidation");
                    
                    //Adds the message attribute
                    context.WriteAttribute("Message", ve.Message);
                    
                    //Write the validation expression
                    context.StartElement("Expression");
                    // With an empty prefix the raw expression is written unchanged. CDATA lets
                    // characters such as < and & appear in expressions without escaping.
                    if (xpath != string.Empty)
                    {                        
                        context.WriteCDATA(RenderExpressionHelper.Parse(xpath, ve.Expression, context.HtRenderXpaths));
                    }
                    else
                    {
                        context.WriteCDATA(ve.Expression);
                    }
                    context.EndElement();

                    // Closes ClientValidation; the EndElement just above closes Expression, and
                    // the one after the loop closes ClientValidations.
                    context.EndElement();
                }
                context.EndElement();
            }
        }

        /// <summary>
        /// Renders the behaviours
        /// </summary>
        /// <param name="context">Rendering context</param>
        public virtual void RenderBehaviours(XMLRenderContext context)
        {
            if (this.Control is Control)
            {
                //Get the control xpath
                string xpath = ((Control)this.Control).Xpath;
                // Same prefix rule as in RenderValidations, here worked out before the list is
                // checked.
                if (xpath != null && xpath.LastIndexOf(".") > 1)
                {
                    xpath = xpath.Substring(0, xpath.LastIndexOf(".") + 1);
                }
                else
                {
                    xpath = string.Empty;
                }
                
                // No Behaviours element is written when the list is empty; otherwise the list is
                // sorted in place by Id, as the validations are.
                if (((Control)this.Control).RenderBehaviours.Count > 0)
                {
                    //Order items by Id
                    ((Control)this.Control).RenderBehaviours.Sort(
                    delegate(BehaviourExpression be1, BehaviourExpression be2)
                    { return be1.Id.CompareTo(be2.Id); }
                    );

                    //Renders all the behaviours
                    context.StartElement("Behaviours");

                    for (int i = 0; i < ((Control)this.Control).RenderBehaviours.Count; i++)
                    {
                        BehaviourExpression be = ((Control)this.Control).RenderBehaviours[i];

                        context.StartElement("Behaviour");

                        // renderCommand writes its attributes on Behaviour, so it must run before
                        // the Expression child opens.
                        this.renderCommand(context, be.Command);

                        //Write the behaviour expression
                        context.WriteAttribute("ResetApparience", be.ResetAppearence.ToString());

                        context.StartElement("Expression");
                        if (xpath != string.Empty)                        
                        {                            
                            // Parse receives the trimmed prefix together with the set of Xpaths
                            // collected for this render.
                            context.WriteCDATA(RenderExpressionHelper.Parse(xpath, be.Expression, context.HtRenderXpaths));
                        }
                        else
                        {
                            context.WriteCDATA(be.Expression);
                        }                        
                        context.EndElement();

                        context.EndElement();
                    }
                    context.EndElement();
                }
            }
        }

        /// <summary>
        /// Renders the actions
        /// </summary>
        /// <param name="context">Rendering context</param>
        public virtual void RenderActions(XMLRenderContext context)
        {
            if (this.Control is Control)
            {
                //Get the control xpath
                string xpath = ((Control)this.Control).Xpath;
                if (xpath != null && xpath.LastIndexOf(".") > 1)
                {
                    xpath = xpath.Substring(0, xpath.LastIndexOf(".") + 1);
                }
                else
                {
                    xpath = string.Empty;
                }

                // No Actions element is written when the list is empty; otherwise the list is
                // sorted in place by Id.
                if (((Control)this.Control).RenderActions.Count > 0)
                {
                    //Order items by Id
                    ((Control)this.Control).RenderActions.Sort(
                    delegate(ActionExpression ae1, ActionExpression ae2)
                    { return ae1.Id.CompareTo(ae2.Id); }
                    );
                    
                    //Renders all the actions
                    
                    context.StartElement("Actions");
                    for (int i = 0; i < ((Control)this.Control).RenderActions.Count; i++)
                    {
                        ActionExpression ae = ((Control)this.Control).RenderActions[i];

                        // ResetApparience is written right after this element opens, ahead of its
                        // Expression and Target children, because attributes must come before
                        // them.
                        context.StartElement("Action");

                        //Write the action expression
                        context.WriteAttribute("ResetApparience", ae.ResetAppearence.ToString());

                        context.StartElement("Expression");
                        
                        if (xpath != string.Empty) 
                        {                          
                            context.WriteCDATA(RenderExpressionHelper.Parse(xpath, ae.Expression, context.HtRenderXpaths));
                        }
                        else
                        {
                            context.WriteCDATA(ae.Expression);
                        }
                        context.EndElement();

                        // Each target becomes a Target element after the Expression child; all of
                        // a target's attributes are written before its EndElement.
                        foreach (ActionExpressionTarget aet in ae.RenderActionTargets)
                        {
                            context.StartElement("Target");

                            // IdGroup is written only when it is positive, so zero or a negative
                            // value means no group attribute.
                            if (aet.IdGroup > 0)
                                context.WriteAttribute("IdGroup", Convert.ToString(aet.IdGroup));
                            // Unlike the Expression branch above, the Path is passed to Parse
                            // whatever the prefix, an empty one included.
                            if (aet.Path != null && aet.Path.Length > 0)
                                context.WriteAttribute("Path", RenderExpressionHelper.Parse(xpath, aet.Path, context.HtRenderXpaths));

                            this.renderCommand(context, aet.Command);

                            context.EndElement();
                        }
                        context.EndElement();
                    }
                    context.EndElement();
                }
            }
        }

        /// <summary>
        /// Parses the command string with RenderCommandInfo and always writes Show. A command that
        /// starts with "SetRenderAppearance" adds Required and Color, and any other command adds
        /// Collapse. A null or blank Color drops out through WriteAttribute.
        /// </summary>
        private void renderCommand(XMLRenderContext context, String command)
        {
            RenderCommandInfo commandInfo = new RenderCommandInfo();
            commandInfo.Parse(command);
            context.WriteAttribute("Show", commandInfo.Show.ToString());
            if (command.StartsWith("SetRenderAppearance"))
            {
                context.WriteAttribute("Required", commandInfo.Required.ToString());
                context.WriteAttribute("Color", commandInfo.Color);
            }
            else
            {
                context.WriteAttribute("Collapse", commandInfo.Collapse.ToString());
            }
        }

        /// <summary>
        /// Gets an align value from DisplayAlign Enum
        /// </summary>
        /// <param name="iAlign">DisplayAlign value</param>
        /// <returns>String with de align specification</returns>
        private String getAlignText(DisplayAlign iAlign)
        {
            // Maps the four DisplayAlign members to lowercase words. Any other value leaves the
            // empty string, which WriteAttribute omits, so the LabelAlign or ValueAlign attribute
            // is not written.
            string align = "";
            
            switch (iAlign)
            {
                case DisplayAlign.Left :
                    align = "left";
                break;
                
                case DisplayAlign.Center :
                    align = "center";
                    break;
                
                case DisplayAlign.Right :
                    align = "right";
                    break;

                case DisplayAlign.Justify:
                    align = "justify";
                    break;
            }

            return align;
        }
    }
}
