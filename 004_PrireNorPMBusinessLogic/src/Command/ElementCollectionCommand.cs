using System.Collections.Generic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;

namespace PrireNor.PM.BusinessLogic.Command
{
    /// <summary>
    /// Implements a command used to manage collections of Elements.
    /// </summary>
    public abstract class ElementCollectionCommand : BaseCommand<ElementCollectionEventArgs>
    {
        #region Variables

        /// <summary>
        /// The commands definitions used to create the instance.
        /// </summary>
        private ElementCollectionEventArgs _commandArgs;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementCollectionCommand" /> class.
        /// </summary>
        /// <param name="commandArgs">The commands definitions used to create the instance.</param>
        /// <param name="model">The model.</param>
        /// <param name="elementManager">The element manager.</param>
        protected ElementCollectionCommand(ElementCollectionEventArgs commandArgs,
            DiagramModel model, ElementManager elementManager)
            : base(model, elementManager)
        {
            //Create the list used to store the sub-commands
            this.SubCommands = new List<ICommand>();
            // The sub-commands list is created before anything else, so Undo and Dispose never
            // find it null unless the command has already been disposed.
            _commandArgs = commandArgs;
        }
        #endregion

        #region Class Properties

        /// <summary>
        /// Gets the sub commands executed by this collection.
        /// </summary>
        /// <value>The sub commands.</value>
        protected virtual List<ICommand> SubCommands { get; private set; }

        /// <summary>
        /// Gets the command args.
        /// </summary>
        /// <value></value>
        public override ElementCollectionEventArgs CommandArgs
        {
            get { return _commandArgs; }
        }
        #endregion

        #region Class Methods

        /// <summary>
        /// Undoes the actions performed in the <see cref="ICommand.Execute"/> method.
        /// </summary>
        /// <returns><c>true</c> if the Undo action was reversed; otherwise <c>false</c>.</returns>
        public override bool Undo()
        {
            // Sub-commands are undone from last to first, so each one sees the state it left
            // behind. Later steps may depend on earlier ones.
            for (int i = this.SubCommands.Count - 1; i >= 0; i--)
            {
                this.SubCommands[i].Undo();
            }
            // The result always reports success, even if a sub-command fails to undo.
            return true;
        }
        #endregion

        #region Disposable objects

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="ElementCollectionCommand" /> is reclaimed by garbage collection.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                if (_commandArgs != null)
                {
                    _commandArgs.Dispose();
                    _commandArgs = null;
                }
                // Disposing the collection also disposes every sub-command it holds; those
                // commands must not be shared with another owner.
                if (this.SubCommands != null)
                {
                    foreach (ICommand command in this.SubCommands)
                    {
                        command.Dispose();
                    }
                    this.SubCommands.Clear();
                    this.SubCommands = null;
                }
            }
        }
        #endregion
    }
}
