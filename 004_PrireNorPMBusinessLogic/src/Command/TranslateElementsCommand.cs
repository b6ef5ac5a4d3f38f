/*
 * Moves a list of elements of one diagram by fixed offsets as an undoable command. Execute and
 * Undo both go through DoTranslate, with Undo negating the offsets, so DeltaX 10 and DeltaY -5 are
 * undone by -10 and 5. Each run moves the diagram's own instances of the elements and then reports
 * them to ElementManager.
 */
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessLogic.Command
{
    /// <summary>
    /// Shifts a set of elements of a diagram by DeltaX/DeltaY (the room made when a lane, milestone or
    /// pool grows or moves). Undo shifts them back by the same amounts.
    /// </summary>
    internal class TranslateElementsCommand : BaseCommand<TranslateElementsEventArgs>
    {
        /// <summary>
        /// Owned by the command and disposed with it. After Dispose, CommandArgs returns null, so
        /// Execute and Undo are not to be called.
        /// </summary>
        private TranslateElementsEventArgs _commandArgs;

        public TranslateElementsCommand(TranslateElementsEventArgs commandArgs, DiagramModel model, ElementManager elementManager)
            : base(model, elementManager)
        {
            _commandArgs = commandArgs;
        }

        public override TranslateElementsEventArgs CommandArgs
        {
            get { return _commandArgs; }
        }

        public override CommandType CommandType
        {
            get { return CommandType.TranslateElements; }
        }

        public override string Description
        {
            get { return "Translates elements"; }
        }

        public override bool Execute()
        {
            return DoTranslate(CommandArgs.DeltaX, CommandArgs.DeltaY);
        }

        public override bool Undo()
        {
            return DoTranslate(-CommandArgs.DeltaX, -CommandArgs.DeltaY);
        }

        private bool DoTranslate(float dx, float dy)
        {
            // For an unknown diagram, nothing moves and no notification is sent.
            Collaboration diagram = DiagramModel.Diagrams[CommandArgs.DiagramId];
            if (diagram == null)
            {
                return false;
            }

            List<GraphicalElementBase> moved = new List<GraphicalElementBase>();
            foreach (GraphicalElementBase element in CommandArgs.Elements)
            {
                // The element of the diagram is moved; the args may hold a copy of it.
                GraphicalElementBase diagramElement = BPMN20ModelUtil.GetElementRecursive(diagram, element.Id) ?? element;
                CommandHelper.Move(diagramElement, dx, dy);
                moved.Add(diagramElement);
            }

            // Listeners get a clone that lists the instances actually moved and the offsets
            // applied, which are the negated ones on Undo.
            var args = (TranslateElementsEventArgs)CommandArgs.Clone();
            args.Elements.Clear();
            args.Elements.AddRange(moved);
            args.DeltaX = dx;
            args.DeltaY = dy;
            ElementManager.OnCommandExecuted(args);
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing && _commandArgs != null)
            {
                _commandArgs.Dispose();
                _commandArgs = null;
            }
        }
    }
}
