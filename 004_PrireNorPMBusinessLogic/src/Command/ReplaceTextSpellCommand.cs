/*
 * Replaces misspelled text in diagram elements with a spelling suggestion, and restores the
 * earlier text on undo. Execute and Undo both clone the command arguments and pass them to
 * DoChangeText. DoChangeText looks up each listed element by Id across the model's diagrams, edits
 * the first match it finds and raises a property-change event through the element manager. Execute
 * saves the element list with SerializeData before editing anything. Undo reads that list back
 * with DeserializeData and copies its text onto the diagram elements.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessLogic.Command
{
    /// <summary>
    /// Command class to replace element text with a spelling suggestion
    /// </summary>
    public class ReplaceTextSpellCommand : GraphicalElementCommand
    {
        /// <summary>
        /// All state lives in the base command; CommandArgs supplies the element list, OldText and
        /// NewText that DoChangeText reads.
        /// </summary>
        public ReplaceTextSpellCommand(GraphicalElementEventArgs CommandArgs, DiagramModel model, ElementManager elementManager)
            : base(CommandArgs, model, elementManager)
        {}

        /// <summary>
        /// Gets the type of the command.
        /// </summary>
        /// <value>The type of the command.</value>
        public override CommandType CommandType 
        {
            get
            {
                // Identifies this command as the spelling-replacement variant.
                return CommandType.ReplaceElementTextSpell;
            }
        }
        
        public override string Description
        {
            get
            {
                return "Spell replace the text in the element.";
            }
        }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            GraphicalElementEventArgs argsClone = (GraphicalElementEventArgs)this.CommandArgs.Clone();

            // Passing true makes DoChangeText save the element list before editing, so a later
            // Undo has something to restore.
            return DoChangeText(argsClone, true);
        }

        /// <summary>
        ///	Undo THE Command
        /// </summary>
        /// <returns>bool</returns>
        public override bool Undo()
        {
            // This is the list saved by SerializeData during Execute, before any text was edited.
            List<GraphicalElementBase> subGElements = DeserializeData() as List<GraphicalElementBase>;

            GraphicalElementEventArgs restoreArgsClone = (GraphicalElementEventArgs)this.CommandArgs.Clone();
            // The restored entries are appended after any entries the clone already holds; the
            // list is processed in order, so for a shared Id the restored values are applied last
            // and win.
            restoreArgsClone.ElementsToReplace.AddRange(subGElements);
            // AddRange has already copied the references, so clearing this local list leaves
            // restoreArgsClone intact.
            subGElements.Clear();

            return DoChangeText(restoreArgsClone, false);
        }
        
        /// <summary>
		/// Performs the text change
		/// </summary>
		/// <param name="args">Event arguments</param>
		/// <param name="serialize">true to replace the text and save the previous state, false to restore it</param>
		/// <returns>true if the process was completed</returns>
        private bool DoChangeText(GraphicalElementEventArgs args, bool serialize)
        {
            List<GraphicalElementBase> gElements = args.ElementsToReplace;
            // A null list skips all work, but the method still returns true.
            if (gElements != null)
            {
                if (serialize)
                {
                    // The list is saved before the first edit, so the saved copy reflects the text
                    // as it was.
                    this.SerializeData(gElements);
                }
                
                // Each listed element's diagrams are searched by Id until one of them contains it.
                foreach (GraphicalElementBase elementToReplace in gElements)
                {
                    //Search the element in the diagram
                    foreach (PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram in DiagramModel.Diagrams)
                    {
                        //Find the element
                        GraphicalElementBase element = BPMN20ModelUtil.GetElementRecursive(diagram, elementToReplace.Id);
                        
                        if (element != null)
                        {
                            //Clone message to be sent to all diagrams
                            GraphicalElementEventArgs argsClone = (GraphicalElementEventArgs)this.CommandArgs.Clone();
                            // The branch is chosen by the listed entry's ElementType, and the
                            // casts then apply to the diagram element that has the same Id.
                            if (elementToReplace.ElementType == ElementType.TextAnnotation)
                            {
                                if (serialize)
                                {
                                    StringBuilder imageReplacement = new StringBuilder(((TextAnnotation)element).Text.Content);
                                    int startIndex = ((TextAnnotation)element).Text.Content.IndexOf(args.OldText);
                                    // length counts from index 0 to just past the first match. For
                                    // Content "teh cat teh" and OldText "teh", startIndex is 0 and
                                    // length is 3, so Replace only touches the first "teh" and
                                    // gives "the cat teh".
                                    int length = startIndex + args.OldText.Length;
                                    // When OldText is absent, IndexOf returns -1 and the content
                                    // is written back unchanged.
                                    if (startIndex >= 0)
                                        imageReplacement.Replace(args.OldText, args.NewText, 0, length);
                                    
                                    //Save changes
                                    ((TextAnnotation)element).Text.Content = imageReplacement.ToString();
                                }
                                else
                                {
                                    ((TextAnnotation)element).Text = ((TextAnnotation)elementToReplace).Text;
                                }
                            }
                            else if (elementToReplace.ElementType == ElementType.FormattedTextArtifact)
                            {
                                using (RichTextBox textbox = new RichTextBox())
                                {
                                    FormattedTextArtifact formattedElement = (FormattedTextArtifact)element;
                                    // Loading the RTF into a RichTextBox lets the search run on
                                    // plain text while the formatting around the replacement is
                                    // kept.
                                    textbox.Rtf = formattedElement.Text;
                                    string htmlText = textbox.Text;
                                    
                                    if (serialize)
                                    {
                                        // The match test is case-insensitive through ToLower;
                                        // empty plain text or no match leaves the element's RTF
                                        // untouched.
                                        if (!string.IsNullOrEmpty(htmlText) && htmlText.ToLower().Contains(args.OldText.ToLower()))
                                        {
                                            textbox.Find(args.OldText);
                                            // Find selected the first match, and assigning
                                            // SelectedText swaps only that selection, so only one
                                            // occurrence is replaced.
                                            textbox.SelectedText = args.NewText;
                                            
                                            //Save changes
                                            ((FormattedTextArtifact)element).Text = textbox.Rtf;
                                        }
                                    }
                                    else
                                    {
                                        ((FormattedTextArtifact)element).Text = ((FormattedTextArtifact)elementToReplace).Text;
                                    }
                                }
                            }
                            else
                            {
                                if (serialize)
                                {
                                    // All other element types get the same first-occurrence
                                    // replacement, applied to DisplayName instead of annotation
                                    // content.
                                    StringBuilder imageReplacement = new StringBuilder(((BaseElement)element).DisplayName);
                                    int startIndex = ((BaseElement)element).DisplayName.IndexOf(args.OldText);
                                    int length = startIndex + args.OldText.Length;
                                    if (startIndex >= 0)
                                        imageReplacement.Replace(args.OldText, args.NewText, 0, length);
                                    
                                    //Save changes
                                    ((BaseElement)element).DisplayName = imageReplacement.ToString();
                                }
                                else
                                {
                                    ((BaseElement)element).DisplayName = ((BaseElement)elementToReplace).DisplayName;
                                }

                            }

                            // The event carries the diagram's own element instance, not the entry
                            // from the argument list.
                            argsClone.GraphicalElement = element;
                            argsClone.GraphicalProperties = element.GraphicalProperties;

                            //Create the event argument to send to the event executor
                            GraphicalElementEventArgs eventArgs = (GraphicalElementEventArgs)argsClone.Clone();
                            // Each edited element produces its own event, named as a property
                            // change rather than as this command's type.
                            eventArgs.CommandName = CommandType.ChangeElementProperties.ToString();

                            //Call element manager (and chain)
                            ElementManager.OnCommandExecuted(eventArgs);

                            // Stops at the first diagram that holds the Id, so each listed element
                            // is edited and announced at most once.
                            break;
                        }
                    }
                }
                
            }
            // Returns true whether or not any element was found or changed.
            return true;
        }
    }
}
