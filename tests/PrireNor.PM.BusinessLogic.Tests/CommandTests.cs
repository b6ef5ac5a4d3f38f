/*
 * Builds diagrams holding one pool, whose process contains a single UserTask at (100, 50), and
 * places them in a DiagramModel owned by an ElementManager. Commands are sent through
 * ExecuteCommand as event args carrying the CommandType name as a string and the target diagram's
 * Id. The manager's UndoList then undoes and redoes them. Other tests use ElementFactory directly
 * and cover type changes and text replacement.
 */
using System;
using System.Drawing;
using System.Linq;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessLogic.Command;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Xunit;

namespace PrireNor.PM.BusinessLogic.Tests
{
    /// <summary>
    /// Editing commands run through the element manager and are undone/redone from its undo list.
    /// </summary>
    public class CommandTests
    {
        private static Collaboration NewDiagram(out UserTask task)
        {
            var diagram = new Collaboration { DisplayName = "D" };
            // The pool is marked as the main participant, and its Process holds the flow elements
            // that commands act on.
            var pool = new Participant { IsMainParticipant = true, Process = new Process() };
            task = new UserTask();
            task.GraphicalProperties.X = 100;
            task.GraphicalProperties.Y = 50;
            pool.Process.FlowElements.Add(task);
            diagram.Participants.Add(pool);
            // A scenario is present, so loading the model adds none.
            diagram.BPSimData.Scenarios.Add(new Scenario());
            return diagram;
        }

        private static ElementManager NewManager(params Collaboration[] diagrams)
        {
            var model = new DiagramModel();
            foreach (var diagram in diagrams)
            {
                model.Diagrams.Add(diagram);
            }
            // Both constructor arguments are null; only DiagramModel is set, after the diagrams
            // have been added to the model.
            var manager = new ElementManager(null, null);
            manager.DiagramModel = model;
            return manager;
        }

        private static GraphicalElementEventArgs MoveArgs(Collaboration diagram, UserTask task, float x, float y)
        {
            // The command is chosen by the enum name as a string, and the diagram Id decides which
            // diagram it applies to.
            var args = new GraphicalElementEventArgs(CommandType.ChangeElementLocation.ToString(), diagram.Id);
            args.GraphicalElement = task;
            // The args carry only the target X and Y; the starting location is read from the task
            // itself.
            args.GraphicalProperties = new GraphicalProperties { X = x, Y = y };
            return args;
        }

        [Fact]
        public void MoveElement_UndoRestoresAndRedoReapplies()
        {
            UserTask task;
            var diagram = NewDiagram(out task);
            var manager = NewManager(diagram);

            manager.ExecuteCommand(MoveArgs(diagram, task, 300, 200));
            Assert.Equal(300f, task.GraphicalProperties.X);
            Assert.True(manager.UndoList.CanUndo);

            Assert.True(manager.UndoList.DoUndo());
            // Undo restores the starting point (100, 50), and redo moves the task back to (300,
            // 200).
            Assert.Equal(new PointF(100, 50), task.GraphicalProperties.Location);

            Assert.True(manager.UndoList.DoRedo());
            Assert.Equal(new PointF(300, 200), task.GraphicalProperties.Location);
        }

        [Theory]
        [InlineData(true, 100f)]   // last move undone first: back to the start
        [InlineData(false, 300f)]  // first move undone first: the second undo leaves its own start
        public void CollectionCommand_UndoOrderFollowsBackwardUndo(bool backwardUndo, float expectedX)
        {
            UserTask task;
            var diagram = NewDiagram(out task);
            var manager = NewManager(diagram);

            var collection = new CollectionCommandEventArgs(CommandType.CollectionCommand.ToString(), diagram.Id);
            collection.BackwardUndo = backwardUndo;
            collection.SubCommandEventArgs.Add(MoveArgs(diagram, task, 300, 50));
            collection.SubCommandEventArgs.Add(MoveArgs(diagram, task, 500, 50));
            manager.ExecuteCommand(collection);
            Assert.Equal(500f, task.GraphicalProperties.X);

            // The moves go 100 to 300, then 300 to 500. With backward undo the second move is
            // undone first (back to 300) and then the first (back to 100). Otherwise the first
            // move's undo sets 100, and the second's then sets its own start, 300.
            Assert.True(manager.UndoList.DoUndo());
            Assert.Equal(expectedX, task.GraphicalProperties.X);
        }

        [Fact]
        public void RemoveDiagram_UndoPutsTheSameDiagramBack()
        {
            UserTask task1, task2;
            var first = NewDiagram(out task1);
            var second = NewDiagram(out task2);
            var manager = NewManager(first, second);

            // RemoveDiagram takes the diagram object itself rather than its Id.
            manager.ExecuteCommand(new DiagramEventArgs(CommandType.RemoveDiagram.ToString(), second));
            // The diagram indexer returns null for an Id that is not in the model.
            Assert.Null(manager.DiagramModel.Diagrams[second.Id]);

            Assert.True(manager.UndoList.DoUndo());
            Collaboration restored = manager.DiagramModel.Diagrams[second.Id];
            Assert.NotNull(restored);
            // The count is 2 again, and the diagram is found under its original Id.
            Assert.Equal(2, manager.DiagramModel.Diagrams.Count);
        }

        [Fact]
        public void Command_OnUnknownDiagram_IsNotRecorded()
        {
            UserTask task;
            var diagram = NewDiagram(out task);
            var manager = NewManager(diagram);

            var args = MoveArgs(diagram, task, 300, 200);
            // No diagram has this Id, so the command neither moves the task nor enters the undo
            // list.
            args.DiagramId = Guid.NewGuid();
            manager.ExecuteCommand(args);

            Assert.False(manager.UndoList.CanUndo);
            Assert.Equal(100f, task.GraphicalProperties.X);
        }

        [Theory]
        [InlineData(ElementType.UserTask)]
        [InlineData(ElementType.ExclusiveGateway)]
        [InlineData(ElementType.MessageStart)]
        [InlineData(ElementType.TerminateEnd)]
        public void ElementFactory_CreatedElementReportsItsDescriptorType(ElementType type)
        {
            var factory = ElementFactory.GetElementFactory();
            GraphicalElementBase element = factory.Create(new ElementDescriptor(type));
            // The descriptor type the element was created from is the type the factory reports for
            // it.
            Assert.Equal(type, factory.GetElementType(element).Type);
        }

        [Theory]
        [InlineData(ElementType.EventBasedGatewayParallel)]
        [InlineData(ElementType.EventBasedGateway)]
        public void ChangeElementType_ToAnEventBasedGateway_GivesTheChosenKind(ElementType type)
        {
            UserTask task;
            var diagram = NewDiagram(out task);
            var gateway = new ExclusiveGateway();
            diagram.Participants[0].Process.FlowElements.Add(gateway);
            var manager = NewManager(diagram);

            var args = new GraphicalElementEventArgs(CommandType.ChangeElementType.ToString(), diagram.Id);
            args.GraphicalElement = gateway;
            args.ElementType = new ElementDescriptor(type);
            manager.ExecuteCommand(args);

            // Both descriptor kinds produce the EventBasedGateway class; the chosen kind is kept
            // in its ElementType.
            EventBasedGateway changed = diagram.Participants[0].Process.FlowElements.OfType<EventBasedGateway>().Single();
            Assert.Equal(type, changed.ElementType);
        }

        [Fact]
        public void ReplaceTextSpell_WordNotInTheName_LeavesTheNameAsItIs()
        {
            UserTask task;
            var diagram = NewDiagram(out task);
            task.DisplayName = "Task";
            var manager = NewManager(diagram);

            var args = new GraphicalElementEventArgs(CommandType.ReplaceElementTextSpell.ToString(), diagram.Id);
            args.ReplaceType = ReplaceType.Description;
            args.OldText = "Aproval";
            args.NewText = "Approval";
            args.ElementsToReplace.Add(task);
            // "Aproval" does not occur in "Task", so the replacement leaves the name as it is.
            manager.ExecuteCommand(args);

            Assert.Equal("Task", task.DisplayName);
        }
    }
}
