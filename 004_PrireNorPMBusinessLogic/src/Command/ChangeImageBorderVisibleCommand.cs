/*
 * Changes the BorderVisible flag of one element of a diagram as an undoable command. Execute
 * snapshots the element's current graphical properties through SerializeData and then applies the
 * new flag. Undo reads that snapshot back and applies it through the same DoChangeBorderVisible
 * path without taking a new one.
 */
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessLogic.Command
{
    /// <summary>
    /// Shows or hides the border of an image artifact (the BorderVisible of the args' graphical
    /// properties), in the manner of ChangeElementColorCommand; Undo puts the former value back.
    /// </summary>
    internal class ChangeImageBorderVisibleCommand : GraphicalElementCommand
    {
        public ChangeImageBorderVisibleCommand(GraphicalElementEventArgs CommandArgs, DiagramModel model, ElementManager elementManager)
            : base(CommandArgs, model, elementManager)
        {
        }

        #region OVERRIDDEN PROPERTIES

        public override CommandType CommandType
        {
            get { return CommandType.ChangeImageBorderVisible; }
        }

        public override string Description
        {
            get
            {
                return "Shows or hides the image border.";
            }
        }

        #endregion OVERRIDDEN PROPERTIES

        #region OVERRIDDEN METHODS

        public override bool Execute()
        {
            // Cloned so the stored CommandArgs stay as given and can be executed again on redo.
            GraphicalElementEventArgs newArgs = (GraphicalElementEventArgs)CommandArgs.Clone();

            return DoChangeBorderVisible(newArgs, true);
        }

        public override bool Undo()
        {
            GraphicalProperties graphProps = DeserializeData() as GraphicalProperties;
            // No snapshot means Execute never reached the element, so there is nothing to restore.
            if (graphProps == null)
            {
                return false;
            }

            GraphicalElementEventArgs newArgs = (GraphicalElementEventArgs)CommandArgs.Clone();
            newArgs.GraphicalProperties = graphProps;

            return DoChangeBorderVisible(newArgs, false);
        }

        #endregion OVERRIDDEN METHODS

        #region PRIVATE METHODS

        private bool DoChangeBorderVisible(GraphicalElementEventArgs args, bool serialize)
        {
            Collaboration diagram = DiagramModel.Diagrams[args.DiagramId];
            if (diagram == null)
            {
                return false;
            }

            // Searched recursively, so nested elements are found too. A missing diagram or element
            // returns false with nothing recorded or changed.
            GraphicalElementBase graphicalElement = BPMN20ModelUtil.GetElementRecursive(diagram, args.GraphicalElement.Id);
            if (graphicalElement == null)
            {
                return false;
            }

            if (serialize)
            {
                // Recorded before the border is changed.
                this.SerializeData(graphicalElement.GraphicalProperties);
            }

            // Only the flag is copied, so Undo restores BorderVisible alone even though the
            // snapshot holds all the graphical properties.
            graphicalElement.GraphicalProperties.BorderVisible = args.GraphicalProperties.BorderVisible;

            // Listeners get the args that carry the applied value; on Undo, these args hold the
            // whole restored snapshot.
            this.ElementManager.OnCommandExecuted(args);

            return true;
        }

        #endregion PRIVATE METHODS
    }
}
