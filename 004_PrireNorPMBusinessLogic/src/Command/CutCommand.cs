/*
 * Cuts elements from a diagram by splitting the cut into one RemoveElementCommand per element, run
 * in the order set by an inverted graphical-element comparer. Each removal that succeeds is kept
 * as a sub-command.
 */
using System;
using System.Linq;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Resources;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.BusinessEntities;

namespace PrireNor.PM.BusinessLogic.Command
{
    internal class CutCommand: ElementCollectionCommand
    {
        #region Construction

        public CutCommand(ElementCollectionEventArgs commandArgs, DiagramModel model, ElementManager elementManager)
            : base(commandArgs, model, elementManager)
        {
        }

        #endregion


        #region ICommand Members

        public override CommandType CommandType
        {
            get
            {
                return CommandType.CutElements;
            }
        }

        public override string Description
        {
            get
            {
                return "Cut the selected elements from the diagram.";
            }
        }


        /// <summary>
        /// Returns false only when no diagram is found for the arguments' DiagramId; otherwise it
        /// returns true, even when no removal succeeded.
        /// </summary>
        public override bool Execute()
        {
            PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram = this.DiagramModel.Diagrams[this.CommandArgs.DiagramId];
            if (diagram != null)
            {
                // Dropping sub-commands from an earlier run keeps repeated executions from piling
                // them up.
                this.SubCommands.Clear();

                // Sorts the caller's element list in place, so the new order is visible outside
                // this command.
                this.CommandArgs.Elements.Sort(new InvertedGraphicalElementComparer<GraphicalElementBase>());

                foreach (GraphicalElementBase graphicalElement in this.CommandArgs.Elements)
                {
                    GraphicalElementEventArgs p_EventArgs = new GraphicalElementEventArgs(CommandType.RemoveElement.ToString());
                    // Copies the cut's shared argument values first, then overwrites the command
                    // name and element for this removal.
                    p_EventArgs.CopyFrom(this.CommandArgs);
                    p_EventArgs.CommandName = CommandType.RemoveElement.ToString();
                    p_EventArgs.GraphicalElement = graphicalElement;

                    ICommand command = new RemoveElementCommand(p_EventArgs, this.DiagramModel, this.ElementManager);

                    // Failed removals are skipped without stopping the loop.
                    if (command.Execute())
                    {
                        this.SubCommands.Add(command);
                    }
                }

                return true;
            }

            return false;
        }

        #endregion
    }
}
