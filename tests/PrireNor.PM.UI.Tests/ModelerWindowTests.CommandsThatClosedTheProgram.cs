/*
 * Drives the modeler window through ribbon commands on a new model with two user tasks: font size,
 * colour and its restore, presentation mode, the simulation resources editor, and opening a recent
 * model from the welcome screen. Each test opens a FrmModeler, clicks ribbon buttons by name, lets
 * queued window messages run, then checks the model's elements or the window's state. Dialogs are
 * answered by handlers put into _answers before the click that opens them.
 */
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    // Commands that closed the program (or held it in a loop) when a user clicked them.
    public partial class ModelerWindowTests
    {
        [Fact]
        public void SelectedTasksFontEnlargedFromTheFormatRibbon()
        {
            using (FrmModeler form = Open())
            {
                Collaboration diagram = NewModelWithTwoTasks(form);
                UserTask[] tasks = BPMN20ModelUtil.GetElements(diagram).OfType<UserTask>().ToArray();
                // The size read from the first task is the starting size for both tasks, so the
                // check assumes both tasks begin at the same size.
                float size = tasks[0].GraphicalProperties.Formatting.SizeFont;

                Click(form, "btnSelectAll");
                Click(form, "btnIncreaseFontSize");

                // One click grows each selected task's font by 2 points, for example from 9 to 11.
                Assert.All(tasks, t => Assert.Equal(size + 2, t.GraphicalProperties.Formatting.SizeFont));
            }
        }

        [Fact]
        public void SelectedTasksColouredAndTheirColourRestoredFromTheFormatRibbon()
        {
            using (FrmModeler form = Open())
            {
                Collaboration diagram = NewModelWithTwoTasks(form);
                UserTask task = BPMN20ModelUtil.GetElements(diagram).OfType<UserTask>().First();
                System.Drawing.Color original = task.GraphicalProperties.BackgroundColor;

                Click(form, "btnSelectAll");
                // Color's picker: the colour chosen in its dialog colours the selection.
                Field<ColorPickerDropDown>(form, "cpddColor").SelectedColor = System.Drawing.Color.Yellow;
                // DoEvents lets the change raised by the picker reach the selected elements before
                // the check.
                Application.DoEvents();
                // Colours are compared as ARGB values because Color equality also compares names,
                // and the named Yellow differs from the same value built from ARGB.
                Assert.Equal(System.Drawing.Color.Yellow.ToArgb(), task.GraphicalProperties.BackgroundColor.ToArgb());

                Click(form, "btnRestoreColor");
                Assert.Equal(original.ToArgb(), task.GraphicalProperties.BackgroundColor.ToArgb());
            }
        }

        [Fact]
        public void PresentationFromTheViewRibbonLeftWithEscape()
        {
            using (FrmModeler form = Open())
            {
                NewModelWithTwoTasks(form);
                Control ribbon = Field<Control>(form, "mainRibbon");

                Click(form, "btnPresentation");
                Assert.False(ribbon.Visible);

                // Escape is sent straight to OnKeyUp, and the ribbon coming back shows that the
                // window left presentation mode.
                Send(form, "OnKeyUp", new KeyEventArgs(Keys.Escape));
                Assert.True(ribbon.Visible);
            }
        }

        [Fact]
        public void SimulationResourcesEditorOpenedFromTheSimulationRibbon()
        {
            using (FrmModeler form = Open())
            {
                NewModelWithTwoTasks(form);
                Click(form, "btnSimulationView");
                // The messages are cleared after the simulation view opens, so only messages from
                // the resources editor count below.
                _messages.Clear();

                // The editor's window opens (its page needs a browser engine, which Mono's lacks) and is closed.
                Click(form, "btnSimulationResources");

                Assert.Contains(_messages, m => m.StartsWith("Resources"));
                // The window must still be shown after the editor has closed.
                Assert.True(form.Visible);
            }
        }
        [Fact]
        public void RecentModelOpenedFromTheWelcomeScreen()
        {
            string file = System.IO.Path.Combine(_home, "Orders.bpm");
            using (FrmModeler form = Open())
            {
                NewModelWithTwoTasks(form);
                // The file is queued as the save dialog's pick, so Save writes Orders.bpm under
                // _home.
                _picks.Enqueue(file);
                Click(form, "btnSave");
                Click(form, "btnNew");
                // After New, the first diagram has no user tasks, so the two tasks counted at the
                // end can only come from the opened file.
                Assert.Empty(BPMN20ModelUtil.GetElements(form.DiagramModel.Diagrams[0]).OfType<UserTask>());

                // The welcome screen lists the saved model among the recent ones; the user clicks it.
                _answers["BasicForm"] = window =>
                {
                    LinkLabel recent = AllControls(window).OfType<LinkLabel>().SingleOrDefault(l => l.Text == "Orders");
                    // Without the link the welcome screen is cancelled, so the test fails on the
                    // name check instead of hanging in the dialog.
                    if (recent == null) { window.DialogResult = DialogResult.Cancel; return; }
                    ClickLink(recent);
                };
                Click(form, "btnWelcomeScreen");
                // Opening may finish after the welcome screen closes, so the loop waits up to 30 ×
                // 100 ms, about 3 seconds, and stops as soon as the model is named Orders.
                for (int i = 0; i < 30 && form.DiagramModel.Name != "Orders"; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }

                Assert.Equal("Orders", form.DiagramModel.Name);
                Assert.Equal(2, BPMN20ModelUtil.GetElements(form.DiagramModel.Diagrams[0]).OfType<UserTask>().Count());
            }
        }
    }
}
