/*
 * Changes the border and background colour of a graphical element found anywhere in a diagram, as
 * an undoable command. Execute passes the element's current graphical properties to SerializeData
 * before overwriting the colours. Undo reads those properties back and runs them through the same
 * DoChangeColor path with serialize false, so the snapshot taken by Execute is not replaced. Both
 * paths notify the element manager after the change.
 */
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessLogic.Command
{
    internal class ChangeElementColorCommand : GraphicalElementCommand
    {
        public ChangeElementColorCommand(GraphicalElementEventArgs CommandArgs, DiagramModel model, ElementManager elementManager)
            : base(CommandArgs, model, elementManager)
		{
		}

        #region OVERRIDDEN PROPERTIES

        public override CommandType CommandType
        {
            get { return CommandType.ChangeElementColor; }
        }

        public override string Description
        {
            get
            {
                return "Changes the element color.";
            }
        }

        #endregion OVERRIDDEN PROPERTIES

        #region OVERRIDDEN METHODS

        public override bool Execute()
        {
            // Works on a clone, so the stored command arguments are not the object passed on to
            // DoChangeColor and the notification.
            GraphicalElementEventArgs newArgs = (GraphicalElementEventArgs)CommandArgs.Clone();

            return DoChangeColor(newArgs, true);
        }

        public override bool Undo()
        {
            // Recovers the properties stored by Execute; only their border and background colours
            // are applied back.
            GraphicalProperties graphProps = DeserializeData() as GraphicalProperties;

            GraphicalElementEventArgs newArgs = (GraphicalElementEventArgs)CommandArgs.Clone();
            newArgs.GraphicalProperties = graphProps;

            return DoChangeColor(newArgs, false);
        }

        #endregion OVERRIDDEN METHODS

        #region PRIVATE METHODS

        /// <summary>
        /// Returns false and changes nothing when the diagram id or element id is not found; the
        /// element search covers nested elements through GetElementRecursive.
        /// </summary>
        private bool DoChangeColor(GraphicalElementEventArgs args, bool serialize)
        {
            Collaboration diagram = DiagramModel.Diagrams[args.DiagramId];
            if (diagram == null)
            {
                return false;
            }

            GraphicalElementBase graphicalElement = BPMN20ModelUtil.GetElementRecursive(diagram, args.GraphicalElement.Id);
            if (graphicalElement == null)
            {
                return false;
            }

            if (serialize)
            {
                // The snapshot must be taken before the two colour assignments below, or Undo
                // would restore the new colours.
                this.SerializeData(graphicalElement.GraphicalProperties);
            }

            graphicalElement.GraphicalProperties.BorderColor = args.GraphicalProperties.BorderColor;
            graphicalElement.GraphicalProperties.BackgroundColor = args.GraphicalProperties.BackgroundColor;

            //EmbeddedEventElement border color because the border is the same of the boundary event
            IConnectingObject connectingElem = graphicalElement as IConnectingObject;
            // For a connecting element whose source is a boundary event, that source's border is
            // set to the same colour while its background is left as is; on Undo the source border
            // follows the restored border colour.
            if (connectingElem != null &&
                connectingElem.Source != null &&
                connectingElem.Source is BoundaryEvent)
            {
                connectingElem.Source.GraphicalProperties.BorderColor = args.GraphicalProperties.BorderColor;
            }

            this.ElementManager.OnCommandExecuted(args);

            return true;
        }

        #endregion PRIVATE METHODS
    }
}
