/*
 * Draws a two-task model, renames its tasks, opens the Simulation view, runs a simulation that
 * ends in failure, then saves and reopens the file. It checks that every element's Id-to-Name map
 * comes back unchanged. The names are captured before the simulation view opens, so any renaming
 * done by the simulation steps would show as a mismatch after reopening. The first scenario's name
 * is checked when the view is entered.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    /// <summary>The Simulation tab's Run simulation leaves the model as the person drew and named it.</summary>
    public partial class ModelerWindowTests
    {
        [Fact]
        public void RunSimulationKeepsTheElementsNamesThroughSaveAndOpenAndNamesTheFirstScenario()
        {
            string file = Path.Combine(_home, "Named.bpm");
            // Declared outside the first window's block so that the second, separate window can
            // compare against it.
            System.Collections.Generic.Dictionary<System.Guid, string> names;
            using (FrmModeler form = Open())
            {
                Collaboration diagram = NewModelWithTwoTasks(form);
                UserTask[] tasks = BPMN20ModelUtil.GetElements(diagram).OfType<UserTask>().ToArray();
                tasks[0].Name = "Check order";
                tasks[1].Name = "Ship order";
                // Keyed by Id so elements match across two window instances whatever their order;
                // ToDictionary throws if two elements share an Id.
                names = BPMN20ModelUtil.GetElements(diagram).ToDictionary(e => e.Id, e => e.Name);
                Click(form, "btnSimulationView");
                Assert.Equal("Scenario 1", diagram.BPSimData.Scenarios[0].Name);
                // Registered before the click, so the handler is in place when the ControlDialog
                // appears; cancelling after the failed start closes the dialog.
                _answers["ControlDialog"] = dialog =>
                {
                    StartSimulationUntilItFails(dialog);
                    dialog.DialogResult = DialogResult.Cancel;
                };
                Click(form, "btnRunSimulation");
                // A failed run is expected; what matters is the model's state afterwards, not the
                // simulation result.
                Assert.Contains(_messages, m => m.Contains("Simulation Failed"));
                Click(form, "btnCloseSimulationView");
                _picks.Enqueue(file);
                Click(form, "btnSave");
                Assert.True(File.Exists(file), string.Join(" | ", _messages));
            }

            using (FrmModeler form = Open())
            {
                // OpenProject is non-public, so it is reached by reflection and given the path
                // directly; its bool result is true when the file opened.
                object opened = typeof(FrmModeler).GetMethod("OpenProject", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { file });
                Assert.True((bool)opened, string.Join(" | ", _messages));
                Assert.Equal(names, BPMN20ModelUtil.GetElements(form.DiagramModel.Diagrams[0]).ToDictionary(e => e.Id, e => e.Name));
            }
        }
    }
}
