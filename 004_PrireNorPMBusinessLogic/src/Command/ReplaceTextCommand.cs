/*
 * Replaces one piece of text with another in diagram elements, their documentation, presentation
 * actions or extended attribute values, and reverses that replacement on undo. Execute runs the
 * forward pass on a clone of the command args (OldText becomes NewText), while Undo puts any
 * element list read back by DeserializeData into a fresh clone and runs the same path backward
 * (NewText becomes OldText). DoChangeText picks one of three handlers by ReplaceType, and each
 * handler relies on the shared string helpers DoChangeHTML and the string overload of
 * DoChangeDisplayName. Only the display-name and documentation handler stores its element list
 * through SerializeData, and only on the forward pass. After an element is processed, a
 * ChangeElementProperties event goes to ElementManager.OnCommandExecuted.
 */
namespace PrireNor.PM.BusinessLogic.Command
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Net;

    using PrireNor.PM.BusinessEntities;
    using PrireNor.PM.BusinessEntities.Documentation;
    using PrireNor.PM.BusinessEntities.BPMN20;
    using PrireNor.PM.BusinessEntities.Actions;
    using PrireNor.PM.BusinessEntities.EventArgs;
    using PrireNor.PM.BusinessEntities.Util;

    /// <summary>
    /// Modify the text for the specified element.
    /// </summary>
    internal class ReplaceTextCommand : GraphicalElementCommand
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReplaceTextCommand"/> class.
        /// </summary>
        /// <param name="CommandArgs">The args.</param>
        /// <param name="model">The model.</param>
        /// <param name="elementManager">The element manager.</param>
        public ReplaceTextCommand(GraphicalElementEventArgs CommandArgs, DiagramModel model, ElementManager elementManager)
            : base(CommandArgs, model, elementManager)
        {
        }
        #endregion Constructors

        #region Attributes
        /// <summary>
        /// Gets the type of the command.
        /// </summary>
        /// <value>The type of the command.</value>
        public override CommandType CommandType
        {
            get
            {
                return CommandType.ReplaceElementText;
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public override string Description
        {
            get { return "Replace the text in the element."; }
        }
        #endregion Attributes

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            // Works on a clone of the command args instead of passing this.CommandArgs directly;
            // Undo takes its own clone in the same way.
            GraphicalElementEventArgs args = (GraphicalElementEventArgs)this.CommandArgs.Clone();

            // Passing true selects the forward direction, where OldText is searched and replaced
            // by NewText, and lets the elements handler store its list for Undo.
            return this.DoChangeText(args, true); 
        }

        /// <summary>
        /// Undoes this instance.
        /// </summary>
        /// <returns></returns>
        public override bool Undo()
        {
            // The 'as' cast yields null when the stored data is missing or is not an element list,
            // and then the clone keeps its own ElementsToReplace.
            List<GraphicalElementBase> elements = this.DeserializeData() as List<GraphicalElementBase>;

            GraphicalElementEventArgs args = (GraphicalElementEventArgs)this.CommandArgs.Clone();

            if (elements != null)
            {
                args.ElementsToReplace.Clear();
                // The clone's list is emptied and refilled, so the reverse pass works on the
                // elements that were stored during Execute.
                args.ElementsToReplace.AddRange(elements);
            }

            // Passing false selects the reverse direction, where NewText is searched and replaced
            // by OldText, and nothing is stored.
            return this.DoChangeText(args, false);
        }

        #region Private methods
        private bool DoChangeText(GraphicalElementEventArgs args, bool serialize)
        {
            // A ReplaceType outside the three listed cases falls through and changes nothing.
            switch (args.ReplaceType)
            {
                case ReplaceType.ChangeDisplayName:
                case ReplaceType.ChangeDocumentation:
                    this.DoChangeElements(args, serialize);
                    break;

                case ReplaceType.XQPLPresentaions:
                    this.DoChangePresentationActions(args, serialize);
                    break;

                case ReplaceType.XQPLExtendedAttribute:
                    this.DoChangeExtendedAttributeValues(args, serialize);
                    break;
            }

            // The handlers' bool results are discarded, so Execute and Undo always return true,
            // even when a handler returned false.
            return true;
        }

        /// <summary>
        /// For each element in the list, searches every diagram by Id and changes the copy found
        /// there, so an Id that occurs in two diagrams is changed and reported once per diagram.
        /// </summary>
        private bool DoChangeElements(GraphicalElementEventArgs args, bool serialize)
        {
            List<GraphicalElementBase> elementsToReplace = args.ElementsToReplace;

            // A null list returns false before anything is stored or changed.
            if(elementsToReplace == null)
            {
                return false;
            }

            //Serealize data
            if (serialize)
            {
                // Stored once, before the loop and only on the forward pass; Undo reads it back
                // through DeserializeData.
                SerializeData(elementsToReplace);
            }

            GraphicalElementBase foundElement;
            GraphicalElementEventArgs nArgs;
            GraphicalElementEventArgs modelEvent;
            
            foreach (GraphicalElementBase elementToReplace in elementsToReplace)
            {
                foreach (Collaboration diagram in this.DiagramModel.Diagrams)
                {
                    // The lookup is recursive inside the diagram; when the Id is not there, the
                    // loop moves on to the next diagram.
                    foundElement = BPMN20ModelUtil.GetElementRecursive(diagram, elementToReplace.Id);
                    
                    if(foundElement == null)
                    {
                        continue;
                    }

                    //Get Change Display Name
                    if(args.ReplaceType == ReplaceType.ChangeDisplayName)
                    {
                        // The passed element is handed in as the source and the element found in
                        // the diagram as the one that receives the new text, matching the
                        // overload's foundElement and modelElement parameters.
                        this.DoChangeDisplayName(args, serialize, elementToReplace, foundElement);
                    }
                    //Get Change Documentation
                    else if (args.ReplaceType == ReplaceType.ChangeDocumentation)
                    {
                        // Documentation is treated as markup, so the replacement goes through
                        // DoChangeHTML.
                        foundElement.Documentation = this.DoChangeHTML(args, serialize, foundElement.Documentation);
                    }

                    //Notify element documetation change.
                    nArgs = (GraphicalElementEventArgs)this.CommandArgs.Clone();
                    // The event is raised for every found element, even when no text in it
                    // matched.
                    nArgs.GraphicalElement = foundElement;
                    nArgs.GraphicalProperties = foundElement.GraphicalProperties;

                    modelEvent = (GraphicalElementEventArgs)nArgs.Clone();
                    // The notification is sent under ChangeElementProperties rather than under
                    // this command's own ReplaceElementText type.
                    modelEvent.CommandName = CommandType.ChangeElementProperties.ToString();
                    this.ElementManager.OnCommandExecuted(modelEvent);
                }
            }

            return true;
        }

        /// <summary>
        /// Requires at least one entry in args.ElementsToReplace; only its first entry is read and
        /// reported, and any others are ignored.
        /// </summary>
        private bool DoChangeExtendedAttributeValues(GraphicalElementEventArgs args, bool serialize)
        {
            // Validate args
            if (!args.ExtendedAttributeId.HasValue)
            {
                return false;
            }

            // Validate process extended attributes
            if (!this.DiagramModel.ExtendedAttributes.Values.ContainsKey(args.DiagramId))
            {
                // The model's extended attributes must hold an entry keyed by args.DiagramId, or
                // the method stops with false.
                return false;
            }

            // Get Element Values
            ElementAttributeValues elementValues = this.DiagramModel.ExtendedAttributes.GetElementValues(args.ElementsToReplace[0].Id);

            // An element with no stored values returns false, and no notification is raised.
            if (elementValues == null || elementValues.Values == null || elementValues.Values.Count == 0)
            {
                return false;
            }

            ExtendedAttributeValue modelExtendedAttributeValue;
            // Visits every attribute definition in the model and looks up the element's value
            // under that definition's Id.
            foreach (ExtendedAttribute<ElementType> attrDef in this.DiagramModel.ExtendedAttributes.Definitions)
            {
                if (attrDef.AttributeType == ExtendedAttributeType.Text
                    || attrDef.AttributeType == ExtendedAttributeType.Text
                    || attrDef.AttributeType == ExtendedAttributeType.Table)
                {
                    modelExtendedAttributeValue = elementValues.Values[attrDef.Id];

                    // A null value skips that definition.
                    if (modelExtendedAttributeValue != null)
                    {
                        if (attrDef.AttributeType == ExtendedAttributeType.Table)
                        {
                            // Change properties within the table
                            this.DoChangeTable(args, serialize, modelExtendedAttributeValue);
                        }
                        else if (attrDef.AttributeType == ExtendedAttributeType.Text)
                        {
                            // Text content that XHTMLUtil.IsXHTML accepts goes through the markup
                            // replacement; other content gets a case-insensitive plain-text
                            // replacement.
                            modelExtendedAttributeValue.Content = (XHTMLUtil.IsXHTML(modelExtendedAttributeValue.Content)) ?
                                        this.DoChangeHTML(args, serialize, modelExtendedAttributeValue.Content) :
                                        this.DoChangeDisplayName(args, serialize, modelExtendedAttributeValue.Content, true);
                        }
                        else if (attrDef.AttributeType == ExtendedAttributeType.Text)
                        {
                            modelExtendedAttributeValue.Content =
                                this.DoChangeDisplayName(args, serialize, modelExtendedAttributeValue.Content, true);
                        }
                    }
                }
            }

            //Notify Element Properties Change
            GraphicalElementEventArgs nArgs = (GraphicalElementEventArgs)this.CommandArgs.Clone();
            // The notification always names the first element, whatever definitions were changed.
            nArgs.GraphicalElement = args.ElementsToReplace[0];
            nArgs.GraphicalProperties = args.ElementsToReplace[0].GraphicalProperties;

            GraphicalElementEventArgs modelEvent = (GraphicalElementEventArgs)nArgs.Clone();
            modelEvent.CommandName = CommandType.ChangeElementProperties.ToString();
            this.ElementManager.OnCommandExecuted(modelEvent);

            return true;
        }

        /// <summary>
        /// Does the change table.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="serialize">if set to <c>true</c> [serialize].</param>
        /// <param name="modelExtendedAttributeValue">The model extended attribute value.</param>
        private void DoChangeTable(GraphicalElementEventArgs args, bool serialize, ExtendedAttributeValue modelExtendedAttributeValue)
        {
            ExtendedAttribute<ElementType> attrDef;
            // Walks every cell of every row in the table value and looks up each cell's definition
            // by its ExtendedAttributeId.
            foreach (TableRowValues row in modelExtendedAttributeValue.TableValues)
            {
                foreach (ExtendedAttributeValue value in row)
                {
                    attrDef = this.DiagramModel.ExtendedAttributes.Definitions[value.ExtendedAttributeId];
                    if (attrDef != null)
                    {
                        if (attrDef.AttributeType == ExtendedAttributeType.Text)
                        {
                            // Text cells always go through DoChangeHTML, with no IsXHTML check as
                            // in the top-level case.
                            value.Content = this.DoChangeHTML(args, serialize, value.Content);
                        }
                        else if (attrDef.AttributeType == ExtendedAttributeType.Text)
                        {
                            value.Content = 
                                this.DoChangeDisplayName(args, serialize, value.Content, true);
                        }
                    }
                }
            }
        }

        private string DoChangeHTML(GraphicalElementEventArgs args, bool serialize, string html)
        {
            // The match test runs case-insensitively on the decoded text. The replacement runs
            // case-sensitively on the raw markup, using the HTML-encoded search text. For example,
            // "R&D" is searched as "R&amp;D".
            string decodedHtml = XHTMLUtil.GetDecodedPlainText(html);
            
            // On the forward pass OldText is matched; on the reverse pass NewText is matched.
            // Because the test ignores case but Replace does not, html "R&amp;D" with OldText
            // "r&d" passes the test and is still returned unchanged.
            if (serialize)
            {
                if (decodedHtml.ToLower().Contains(args.OldText.ToLower()))
                {

                    html = html.Replace(WebUtility.HtmlEncode(args.OldText), WebUtility.HtmlEncode(args.NewText));
                }
            }
            else
            {
                // Move to new value
                if (decodedHtml.ToLower().Contains(args.NewText.ToLower()))
                {
                    // Every encoded occurrence of NewText is turned back into OldText, including
                    // occurrences that were present before Execute ran.
                    html = html.Replace(WebUtility.HtmlEncode(args.NewText), WebUtility.HtmlEncode(args.OldText));
                }
            }

            return html;
        }

        /// <summary>
        /// Does the change display name.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="serialize">if set to <c>true</c> [serialize].</param>
        /// <param name="foundElement">The found element.</param>
        /// <param name="modelElement">The model element.</param>
        private void DoChangeDisplayName(GraphicalElementEventArgs args, bool serialize, GraphicalElementBase foundElement, GraphicalElementBase modelElement)
        {
            // Handle TextAnnotation case
            if (foundElement.ElementType == ElementType.TextAnnotation)
            {
                // The branch is chosen by the passed element's type, but the cast and the change
                // are made on the model element; the annotation text is replaced case-sensitively
                // (ignoreCase false).
                TextAnnotation annotation = (TextAnnotation)modelElement;
                annotation.Text.Content = this.DoChangeDisplayName(args, serialize, annotation.Text.Content, false);
            }
            //Handle group case.
            else if (foundElement.ElementType == ElementType.Group)
            {
                //Change display name.
                FormattedTextArtifact group = (FormattedTextArtifact)foundElement;
                // The RTF is loaded into a RichTextBox so that the search runs on plain text while
                // replacements keep the formatting; the control is disposed when the block ends.
                using (RichTextBox rtb = new RichTextBox())
                {
                    rtb.Rtf = group.Text;
                    string text = rtb.Text;

                    //Case 1: Group found.
                    if (serialize)
                    {
                        // The Contains test on the plain text ignores case; the first Find uses
                        // default options and so matches any case, while later Finds pass
                        // MatchCase.
                        if (!string.IsNullOrEmpty(text) && text.ToLower().Contains(args.OldText.ToLower()))
                        {
                            //Replace all that match.
                            int startIndex = rtb.Find(args.OldText);

                            while (startIndex >= 0)
                            {
                                // Find selects the match, so setting SelectedText replaces exactly
                                // that range; the model element's Text is updated with the current
                                // RTF after each replacement.
                                rtb.SelectedText = args.NewText;
                                ((FormattedTextArtifact)modelElement).Text = rtb.Rtf;
                                // The next search starts just after the inserted text, e.g. a
                                // match at 4 with a NewText of length 3 resumes at 7, so inserted
                                // text is not searched again; Find returns -1 when nothing is
                                // left, which ends the loop.
                                startIndex = rtb.Find(args.OldText, startIndex + args.NewText.Length, RichTextBoxFinds.MatchCase);
                            }
                        }
                    }
                    //Case 2: Undo, restore the original rtf.
                    else
                    {
                        ((FormattedTextArtifact)modelElement).Text = group.Text;
                    }
                }
            }
            else
            {
                // Other element types take the passed element's DisplayName, replace text in it
                // ignoring case, and write the result to the model element.
                modelElement.DisplayName = this.DoChangeDisplayName(args, serialize, foundElement.DisplayName, true);
            }
        }

        /// <summary>
        /// Does the change display name.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="serialize">if set to <c>true</c> [serialize].</param>
        /// <param name="text">The text.</param>
        /// <param name="ignoreCase">if set to <c>true</c> [ignore case].</param>
        private string DoChangeDisplayName(GraphicalElementEventArgs args, bool serialize, string text, bool ignoreCase)
        {
            // Null or empty text comes back as string.Empty, so a null name becomes an empty
            // string.
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            // Move to new  value
            if (serialize)
            {
                if (text.ToLower().Contains(args.OldText.ToLower()))
                {
                    if (ignoreCase)
                    {
                        // Regex.Escape makes the search literal and doubling '$' keeps the
                        // replacement literal, e.g. OldText "a.b" only matches "a.b", and NewText
                        // "$5" is inserted as "$5".
                        text = System.Text.RegularExpressions.Regex.Replace(text, Regex.Escape(args.OldText), args.NewText.Replace("$", "$$"), RegexOptions.IgnoreCase);
                    }
                    else
                    {
                        // Ordinal, case-sensitive replacement: if the only match differs in case,
                        // the Contains test passes but the text is returned unchanged.
                        text = text.Replace(args.OldText, args.NewText);
                    }
                }
            }
                // Move to old value
            else
            {
                // Reverse direction: NewText is searched and replaced by OldText, with the same
                // escaping rules.
                if (text.ToLower().Contains(args.NewText.ToLower()))
                {
                    if (ignoreCase)
                    {
                        text = Regex.Replace(text, Regex.Escape(args.NewText), args.OldText.Replace("$", "$$"), RegexOptions.IgnoreCase);
                    }
                    else
                    {
                        text = text.Replace(args.NewText, args.OldText);
                    }
                }
            }

            return text;
        }

        /// <summary>
        /// For each diagram that has presentation actions, looks up an action by each element's Id,
        /// changes its Content, and raises one event per changed action; a null list returns false.
        /// Nothing is stored here, so Undo works on the clone's own element list.
        /// </summary>
        private bool DoChangePresentationActions(GraphicalElementEventArgs args, bool serialize)
        {
            if (args.ElementsToReplace == null)
            {
                return false;
            }

            DiagramActions actions;
            PresentationAction action;
            GraphicalElementEventArgs nArgs;
            GraphicalElementEventArgs modelEvent;

            foreach (Collaboration diagram in this.DiagramModel.Diagrams)
            {
                actions = this.DiagramModel.PresentationActions.GetDiagramActions(diagram.Id);

                if (actions != null)
                {
                    foreach (GraphicalElementBase element in args.ElementsToReplace)
                    {
                        action = actions[element.Id];
                        if (action != null)
                        {
                            // Actions tied to an extended attribute are skipped and get no
                            // notification.
                            if (!action.ExtendedAttributeId.HasValue)
                            {
                                // Content is replaced ignoring case, and DisplayName is then set
                                // to the same value so the two stay equal.
                                action.Content = this.DoChangeDisplayName(args, serialize, action.Content, true);

                                // Change diplay name too.
                                action.DisplayName = action.Content;

                                //Notify element properties changed
                                nArgs = (GraphicalElementEventArgs)this.CommandArgs.Clone();
                                nArgs.GraphicalElement = element;
                                nArgs.GraphicalProperties = element.GraphicalProperties;

                                modelEvent = (GraphicalElementEventArgs)nArgs.Clone();
                                modelEvent.CommandName = CommandType.ChangeElementProperties.ToString();
                                this.ElementManager.OnCommandExecuted(modelEvent);
                            }
                        }
                    }
                }
            }

            return true;
        }

        #endregion Private methods
    }
}
