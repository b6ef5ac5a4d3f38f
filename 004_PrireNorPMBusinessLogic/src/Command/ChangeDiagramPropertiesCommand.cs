using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;

namespace PrireNor.PM.BusinessLogic.Command
{
    /// <summary>
    /// This command changes the properties of a diagram.
    /// </summary>
    internal class ChangeDiagramPropertiesCommand : DiagramCommand<DiagramEventArgs>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeDiagramPropertiesCommand"/> class.
        /// </summary>
        /// <param name="commandArgs">The args used to create this instance.</param>
        /// <param name="project">The project.</param>
        /// <param name="elementManager">The element model.</param>
        public ChangeDiagramPropertiesCommand(DiagramEventArgs commandArgs,
            DiagramModel project, ElementManager elementManager)
            : base(commandArgs, project, elementManager)
        {
        }
        #endregion

        #region Class methods

        /// <summary>
        /// Gets the type of the command.
        /// </summary>
        /// <value>The type of the command.</value>
        public override CommandType CommandType
        {
            get { return CommandType.ChangeDiagramProperties; }
        }

        /// <summary>
        /// Gets a brief description of the command.
        /// </summary>
        /// <value>The description.</value>
        public override string Description
        {
            get { return "Change the diagram properties"; }
        }

        /// <summary>
        /// Executes the command and returns a value indicating whether the result is successful. Typically when executed, commands will raise their respective events via the <see cref="ElementManager"/>.
        /// </summary>
        /// <returns><c>true</c> if the execution was successful and should be added to the undo list; otherwise <c>false</c>.</returns>
        public override bool Execute()
        {
            // A clone is passed on, so events and the copied properties never alias the stored
            // command args.
            DiagramEventArgs args = (DiagramEventArgs)this.CommandArgs.Clone();
            return DoChangeProperties(args, true);
        }

        /// <summary>
        /// Undoes the actions performed in the <see cref="ICommand.Execute"/> method.
        /// </summary>
        /// <returns><c>true</c> if the Undo action was reversed; otherwise <c>false</c>.</returns>
        public override bool Undo()
        {
            // Undo uses the snapshot that Execute saved before changing anything. If no snapshot
            // exists, nothing is done.
            Collaboration diagramCopy = (Collaboration)this.DeserializeData();
            if (diagramCopy == null)
            {
                return false;
            }

            DiagramEventArgs args = (DiagramEventArgs)this.CommandArgs.Clone();
            //We use an already serialized version
            args.Diagram = diagramCopy;

            // No snapshot is taken on undo; serializing here would overwrite the copy taken before
            // the first change.
            return this.DoChangeProperties(args, false);
        }

        /// <summary>
        /// Does the change properties.
        /// </summary>
        /// <param name="args">The commands definitions that are used to change the properties.</param>
        /// <param name="serialize">If the model should be saved before changing.</param>
        /// <returns></returns>
        private bool DoChangeProperties(DiagramEventArgs args, bool serialize)
        {
            // The target is found by the id in the stored args, not the clone, so it works on undo
            // even though the diagram in the args is replaced.
            Collaboration diagram = DiagramModel.Diagrams[this.CommandArgs.Diagram.Id];
            if (diagram == null)
            {
                return false;
            }
            else
            {
                if (serialize)
                {
                    // The snapshot is taken before CopyFrom, so it holds the properties as they
                    // were before this change.
                    this.SerializeData(diagram);
                }

                diagram.CopyFrom(args.Diagram);

                this.ElementManager.OnCommandExecuted(args);

                // Behavior of the propagation of diagram display name to normal process and participant
                if (diagram.IsOnlyOneProcess && diagram.Participants.Count == 2)
                {
                    Participant participant = diagram.Participants[1];
                    participant.DisplayName = args.Diagram.DisplayName;
                    //Use change element properties due was designed with that command.
                    GraphicalElementEventArgs changedParticipant = new GraphicalElementEventArgs(
                        CommandType.ChangeElementProperties.ToString(), diagram.Id);
                    // The event gets a clone of the participant, so listeners cannot change the
                    // live element through it.
                    changedParticipant.GraphicalElement = (GraphicalElementBase)participant.Clone();
                    this.ElementManager.OnCommandExecuted(changedParticipant);
                }
                return true;
            }
        }
        #endregion
    }
}
