/*
 * Exercises two ribbon commands end to end. Participants on Home must add a participant that stays
 * in the model through Save and a reopen in a fresh window. Run simulation must open its view, and
 * its run must end with a failure message. Dialogs are answered through _answers handlers, and the
 * run test also collects Trace output to check what the run wrote there.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using PrireNor.PM.BusinessEntities.BPMN20;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    /// <summary>Home's Participants and the Simulation tab's Run simulation, from the ribbon.</summary>
    public partial class ModelerWindowTests
    {
        [Fact]
        public void ParticipantAddedFromHomeIsKeptInTheModelAndThroughSaveAndOpen()
        {
            string file = Path.Combine(_home, "Clerks.bpm");
            // Participants: Add, the name typed in the participant editor and Accept; then Accept.
            _answers["ControlDialog"] = dialog =>
            {
                Control editor = AllControls(dialog).FirstOrDefault(c => c.GetType().Name == "ParticipantEditor");
                if (editor != null)
                    Field<TextBox>(editor, "uteName").Text = "Clerk";
                else
                    AllControls(dialog).OfType<Button>().Single(b => b.Name == "btnAdd").PerformClick();
                AllControls(dialog).OfType<Button>().Single(b => b.Name == "btnAccept").PerformClick();
            };
            using (FrmModeler form = Open())
            {
                NewModelWithTwoTasks(form);
                Click(form, "btnParticipants");
                // The joined messages form the failure text, showing what the window reported if
                // the participant is missing.
                Assert.True(form.DiagramModel.Resources.Any(r => r.DisplayName == "Clerk"), string.Join(" | ", _messages));
                _picks.Enqueue(file);
                Click(form, "btnSave");
                Assert.True(File.Exists(file));
            }

            // A second window starts without the first window's model, so the participant can only
            // come from the file.
            using (FrmModeler form = Open())
            {
                // OpenProject is non-public and returns whether the open succeeded.
                object opened = typeof(FrmModeler).GetMethod("OpenProject", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { file });
                Assert.True((bool)opened, string.Join(" | ", _messages));
                // Exactly one Clerk must remain: the save and open neither lost nor doubled the
                // participant.
                Assert.Equal(new[] { "Clerk" }, form.DiagramModel.Resources.Select(r => r.DisplayName).ToArray());
            }
        }

        /// <summary>
        /// In the simulation view's dialog: its Start simulation, then the wait until the window has said
        /// "Simulation Failed" (the run ends at the missing simulator). Returns the view.
        /// </summary>
        private Control StartSimulationUntilItFails(Form dialog)
        {
            Control view = AllControls(dialog).Single(c => c.GetType().Name == "SimulationView");
            // RaiseClick fires the button's click as a user's press would.
            Field<BaseItem>(view, "BtnStartSimulation").RaiseClick();
            // The wait lasts at most 200 × 50 ms, about 10 seconds, while window messages keep
            // running; it returns even if the message never came, leaving the check to the caller.
            for (int i = 0; i < 200 && !_messages.Any(m => m.Contains("Simulation Failed")); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            return view;
        }

        [Fact]
        public void RunSimulationOpensItsViewAndTheRunStopsAtTheMissingSimulator()
        {
            var log = new StringWriter();
            var listener = new System.Diagnostics.TextWriterTraceListener(log);
            // The listener is added before the run, so all of the run's Trace output lands in log.
            System.Diagnostics.Trace.Listeners.Add(listener);
            try
            {
                using (FrmModeler form = Open())
                {
                    NewModelWithTwoTasks(form);
                    Click(form, "btnSimulationView");
                    string[] titles = null;
                    // In the simulation view: Start simulation; when the window has said how the run went, the view is closed.
                    _answers["ControlDialog"] = dialog =>
                    {
                        Control view = StartSimulationUntilItFails(dialog);
                        object chart = Field<object>(view, "ChartResources");
                        // The chart is reached as object, so its titles and each title's Text are
                        // read by reflection.
                        titles = ((System.Collections.IEnumerable)chart.GetType().GetProperty("Titles").GetValue(chart)).Cast<object>()
                            .Select(t => (string)t.GetType().GetProperty("Text").GetValue(t)).ToArray();
                        dialog.DialogResult = DialogResult.Cancel;
                    };
                    Click(form, "btnRunSimulation");
                    Assert.Contains(_messages, m => m.Contains("Simulation Failed"));
                    // The chart must carry exactly one title, the resources usage caption.
                    Assert.Equal(new[] { PrireNor.PM.Resources.Simulation.CaptionStrings.RTD_ResourcesUsage }, titles);
                    // Flush pushes buffered output into the StringWriter before it is searched.
                    listener.Flush();
                    Assert.Contains("Bradetec.LSIM.Bridge", log.ToString());
                }
            }
            finally
            {
                // The listener is removed even when an assertion failed, so later tests do not
                // write to it.
                System.Diagnostics.Trace.Listeners.Remove(listener);
            }
        }
    }
}
