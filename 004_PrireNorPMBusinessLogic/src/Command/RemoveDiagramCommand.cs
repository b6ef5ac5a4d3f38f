/*
 * Removes a diagram from the model as an undoable command. Execute looks the diagram up by the id
 * in the arguments, refuses to remove the last one, stores a serialized copy, removes it and
 * notifies the element manager. Undo rebuilds the diagram from that copy and re-adds it through an
 * AddDiagramCommand, so it relies on Execute having serialized first.
 */
using System;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.Resources.BusinessLogic;

namespace PrireNor.PM.BusinessLogic.Command
{
    internal class RemoveDiagramCommand : DiagramCommand<DiagramEventArgs>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveDiagramCommand" /> class.
        /// </summary>
        /// <param name="commandArgs">The arguments.</param>
        /// <param name="model">The model.</param>
        /// <param name="elementManager">The diagram.</param>
        public RemoveDiagramCommand(DiagramEventArgs commandArgs, DiagramModel model, ElementManager elementManager)
            : base(commandArgs, model, elementManager)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the type of the command.
        /// </summary>
        public override CommandType CommandType
        {
            get { return CommandType.RemoveDiagram; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public override string Description
        {
            get { return "Remove a diagram from the model"; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            var diagram = DiagramModel.Diagrams[CommandArgs.Diagram.Id];
            if (diagram == null) return false;

            // A model must keep at least one diagram, so removing the only one throws instead of
            // returning false.
            if(DiagramModel.Diagrams.Count == 1)
                throw new InvalidOperationException(Messages.RemoveUniqueDiagramError);

            // The snapshot is taken before removal because Undo restores only from it.
            SerializeData(diagram);

            DiagramModel.Diagrams.Remove(diagram);

            // The arguments now carry the instance that was held in the model, so the notification
            // below refers to that object.
            CommandArgs.Diagram = diagram;

            ElementManager.OnCommandExecuted(CommandArgs);
            return true;
        }

        /// <summary>
        /// Undoes this instance.
        /// </summary>
        /// <returns></returns>
        public override bool Undo()
        {
            var element = (Collaboration)DeserializeData();
            if (element == null) return false;
            // Undo reuses the add path: the cloned arguments get the AddDiagram name and the
            // restored diagram, and the add command's result is returned.
            var command = (DiagramEventArgs) CommandArgs.Clone();
            command.CommandName = CommandType.AddDiagram.ToString();
            command.Diagram = element;
            var addDiagramCommand = new AddDiagramCommand(command, DiagramModel, ElementManager);
            return addDiagramCommand.Execute();
        }

        #endregion
    }
}
