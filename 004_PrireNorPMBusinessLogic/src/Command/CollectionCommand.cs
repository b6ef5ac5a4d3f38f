/*
 * Groups several commands into one, so that a bulk change can be run and undone as a unit. Callers
 * fill SubCommands after construction. Execute runs them in list order, and Undo walks them in the
 * direction the event arguments choose. Disposing the group also disposes its arguments and every
 * subcommand it holds.
 */
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.EventArgs;

namespace PrireNor.PM.BusinessLogic.Command
{
    public class CollectionCommand : BaseCommand<CollectionCommandEventArgs>
    {
        private CollectionCommandEventArgs _commandArgs;

        public CollectionCommand(CollectionCommandEventArgs commandArgs, DiagramModel diagramModel, ElementManager elementManager)
            : base(diagramModel, elementManager)
        {
            this._commandArgs = commandArgs;
            // Starts empty, so Execute and Undo on a fresh group return true without doing
            // anything.
            this.SubCommands = new List<ICommand>();
        }

        #region ICommand Members

        public override CollectionCommandEventArgs CommandArgs
        {
            get { return this._commandArgs; }
        }

        public override PrireNor.PM.BusinessLogic.Command.CommandType CommandType
        {
            get { return PrireNor.PM.BusinessLogic.Command.CommandType.CollectionCommand; }
        }

        public override string Description
        {
            get { return "Massive action"; }
        }

        public virtual List<ICommand> SubCommands { get; private set; }

        public override bool Execute()
        {
            // Stops at the first subcommand that returns false; the ones that already ran before
            // it are not rolled back here.
            foreach (ICommand command in SubCommands)
            {
                if (!command.Execute())
                {
                    return false;
                }
            }

            return true;
        }

        public override bool Undo()
        {
            // It is Backward or Forward.
            if (CommandArgs.BackwardUndo)
            {
                // Backward undo reverses execution order: if A, B and C ran, they are undone as C,
                // B, A. Subcommands with AddToUndoList false are skipped and do not count as
                // failures.
                for (int i = SubCommands.Count - 1; i >= 0; i--)
                {
                    ICommand command = SubCommands[i];
                    if (command.AddToUndoList && !command.Undo()) return false;
                }
            }
            else
            {
                for (int i = 0; i < SubCommands.Count; i++)
                {
                    ICommand command = SubCommands[i];
                    if (command.AddToUndoList && !command.Undo()) return false;
                }
            }

            return true;
        }

        #endregion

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

                if (this.SubCommands != null)
                {
                    // Each subcommand is disposed before the list is cleared and dropped, so the
                    // group owns every command added to it.
                    foreach (var subCommand in SubCommands)
                    {
                        subCommand.Dispose();
                    }
                    this.SubCommands.Clear();
                    this.SubCommands = null;
                }
            }
        }
    }
}
