/*
 * Builds a model holding a gateway with a default flow, a data object association and a flow
 * inside nested subprocesses, by invoking the window's non-public OnExecutingCommand directly,
 * then saves it. It then reopens the file and runs a simulation while capturing Trace output. The
 * run still ends in failure; the assertions check that the reopened model gave a simulation input
 * that passed the schema check and reached the bridge. The trace listener is attached only around
 * the second window and is always removed in finally, so it cannot collect output from other
 * tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessLogic.Command;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    /// <summary>The Simulation tab's Run simulation on a model saved and opened again.</summary>
    public partial class ModelerWindowTests
    {
        [Fact]
        public void RunSimulationOfASavedAndReopenedModelReachesTheSimulator()
        {
            string file = Path.Combine(_home, "Reopened.bpm");
            using (FrmModeler form = Open())
            {
                Collaboration diagram = NewModelWithTwoTasks(form);
                // Drawn through the window's commands besides the two tasks: an exclusive gateway after the second
                // task with a default flow, a data object the second task writes, and a flow inside a subprocess
                // inside a subprocess.
                MethodInfo execute = typeof(FrmModeler).GetMethod("OnExecutingCommand", BindingFlags.Instance | BindingFlags.NonPublic);
                // Sets the element type on the args and routes them through OnExecutingCommand as
                // a command, then returns the element the command placed back on the same args.
                Func<GraphicalElementEventArgs, ElementType, GraphicalElementBase> draw = (args, type) =>
                {
                    args.ElementType = new ElementDescriptor { Type = type };
                    execute.Invoke(form, new object[] { args });
                    return args.GraphicalElement;
                };
                // Places a 90 by 60 shape at x, y; a non-null subProcess id puts it inside that
                // subprocess instead of directly on the diagram.
                Func<ElementType, float, float, Guid?, GraphicalElementBase> add = (type, x, y, subProcess) => draw(new GraphicalElementEventArgs(CommandType.AddElement.ToString(), diagram.Id)
                    { SubProcessId = subProcess, GraphicalProperties = new GraphicalProperties { X = x, Y = y, Width = 90, Height = 60 } }, type);
                // Uses ConnectingObjectEventArgs so the command receives the ids of both ends;
                // subProcess again chooses the container of the flow.
                Func<ElementType, GraphicalElementBase, GraphicalElementBase, Guid?, GraphicalElementBase> connect = (type, from, to, subProcess) => draw(new ConnectingObjectEventArgs(CommandType.AddElement.ToString(), diagram.Id)
                    { SubProcessId = subProcess, GraphicalProperties = new GraphicalProperties(), StartElementId = from.Id, EndElementId = to.Id }, type);
                GraphicalElementBase[] tasks = BPMN20ModelUtil.GetElements(diagram).OfType<UserTask>().ToArray();
                var gateway = (ExclusiveGateway)add(ElementType.ExclusiveGateway, 450, 100, null);
                connect(ElementType.SequenceFlow, tasks[1], gateway, null);
                // Kept so it can become the gateway's default; its target is a new task at 600,
                // 40, and the next line gives the gateway its second outgoing flow.
                var otherwise = (SequenceFlow)connect(ElementType.SequenceFlow, gateway, add(ElementType.UserTask, 600, 40, null), null);
                connect(ElementType.SequenceFlow, gateway, add(ElementType.UserTask, 600, 200, null), null);
                // The default flow as the flow's Default menu item marks it.
                otherwise.ConditionType = ConditionType.Default;
                // Both sides are set: the flow's ConditionType and the gateway's
                // DefaultSequenceFlow reference; after reopening, only the gateway reference is
                // asserted.
                gateway.DefaultSequenceFlow = otherwise;
                connect(ElementType.Association, tasks[1], add(ElementType.DataObject, 300, 250, null), null);
                // The outer subprocess is added first at 450, 400, and its Id becomes the
                // container of inner, giving two levels of nesting.
                GraphicalElementBase inner = add(ElementType.SubProcess, 100, 100, add(ElementType.SubProcess, 450, 400, null).Id);
                // Both tasks and the flow between them carry inner.Id, so the whole flow lives
                // inside the nested subprocess.
                connect(ElementType.SequenceFlow, add(ElementType.UserTask, 100, 100, inner.Id), add(ElementType.UserTask, 300, 100, inner.Id), inner.Id);
                _picks.Enqueue(file);
                Click(form, "btnSave");
                Assert.True(File.Exists(file), string.Join(" | ", _messages));
            }

            // Collects the run's Trace output so the assertions can tell which stage the failure
            // came from.
            var log = new StringWriter();
            var listener = new System.Diagnostics.TextWriterTraceListener(log);
            System.Diagnostics.Trace.Listeners.Add(listener);
            try
            {
                using (FrmModeler form = Open())
                {
                    // Open: the saved file (as Open's dialog hands it to the window); then the simulation view and its Start simulation.
                    object opened = typeof(FrmModeler).GetMethod("OpenProject", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(form, new object[] { file });
                    Assert.True((bool)opened, string.Join(" | ", _messages));
                    // Single throws unless the reopened model has exactly one exclusive gateway,
                    // and NotNull shows its default flow reference survived saving.
                    Assert.NotNull(BPMN20ModelUtil.GetElements(form.DiagramModel.Diagrams[0]).OfType<ExclusiveGateway>().Single().DefaultSequenceFlow);
                    Click(form, "btnSimulationView");
                    _answers["ControlDialog"] = dialog =>
                    {
                        StartSimulationUntilItFails(dialog);
                        dialog.DialogResult = DialogResult.Cancel;
                    };
                    Click(form, "btnRunSimulation");
                    Assert.Contains(_messages, m => m.Contains("Simulation Failed"));
                    // Flushed before reading, so any buffered trace text is in log.
                    listener.Flush();
                    // The run got past the simulation input file's schema check, to the bridge.
                    Assert.DoesNotContain("xsd schema", log.ToString());
                    Assert.Contains("Bradetec.LSIM.Bridge", log.ToString());
                }
            }
            finally
            {
                // Removed even when an assertion fails, otherwise later tests would keep writing
                // into this writer.
                System.Diagnostics.Trace.Listeners.Remove(listener);
            }
        }
    }
}
