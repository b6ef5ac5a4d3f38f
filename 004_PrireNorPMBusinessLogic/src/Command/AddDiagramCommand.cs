using System;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;

namespace PrireNor.PM.BusinessLogic.Command
{
    /// <summary>
    /// Adds a diagram to the model: the diagram in the args (as RemoveDiagramCommand's undo passes it), or
    /// a new one with its main pool when the args carry none. Undo removes it again.
    /// </summary>
    internal class AddDiagramCommand : DiagramCommand<DiagramEventArgs>
    {
        private Guid _addedDiagramId;

        #region Constructors

        public AddDiagramCommand(DiagramEventArgs commandArgs, DiagramModel model, ElementManager elementManager)
            : base(commandArgs, model, elementManager)
        {
        }

        #endregion

        #region Properties

        public override CommandType CommandType
        {
            get { return CommandType.AddDiagram; }
        }

        public override string Description
        {
            get { return "Add a diagram to the model"; }
        }

        #endregion

        #region Methods

        public override bool Execute()
        {
            Collaboration diagram = CommandArgs.Diagram;
            if (diagram == null)
            {
                // A new diagram is built as RefactorElementsCommand builds one: a new name and the main pool.
                diagram = new Collaboration();
                diagram.DisplayName = CommandHelper.GetNewDiagramName(this.DiagramModel, false);
                diagram.Participants.Add(CommandHelper.CreateMainParticipant());
            }
            else if (DiagramModel.Diagrams[diagram.Id] != null)
            {
                // The diagram is already in the model.
                return false;
            }

            diagram.HasChanged = true;
            DiagramModel.Diagrams.Add(diagram);
            _addedDiagramId = diagram.Id;

            // Listeners get the diagram the model holds now.
            CommandArgs.Diagram = diagram;
            ElementManager.OnCommandExecuted(CommandArgs);
            return true;
        }

        public override bool Undo()
        {
            Collaboration diagram = DiagramModel.Diagrams[_addedDiagramId];
            if (diagram == null) return false;

            DiagramModel.Diagrams.Remove(diagram);

            var args = (DiagramEventArgs)CommandArgs.Clone();
            args.CommandName = CommandType.RemoveDiagram.ToString();
            args.Diagram = diagram;
            ElementManager.OnCommandExecuted(args);
            return true;
        }

        #endregion
    }
}
