using System;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    /// <summary>
    /// Every other command clicked once on a model holding a start event, a task and a sequence
    /// flow: the commands that closed the program or hid what their job needs.
    /// </summary>
    public partial class ModelerWindowTests
    {
        [Fact]
        public void ZoomInAndTheZoomBoxStayWithinTheSlidersFourHundredPercent()
        {
            using (FrmModeler form = Open())
            {
                var chart = NewModelWithEventAndTask(form);

                // Zoom in clicked 35 times: from 100% it stops at 400% (past it the zoom slider threw and the program closed).
                for (int i = 0; i < 35; i++) Click(form, "btnZoomIn");
                Assert.Equal(400f, chart.Zoom);

                // A zoom typed in the zoom box stays within 400%; an entry chosen from its list zooms to it.
                var box = Field<ComboBoxItem>(form, "cbZoomTo");
                box.Text = "1000%";
                Application.DoEvents();
                Assert.Equal(400f, chart.Zoom);
                Assert.Equal("150%", box.Items[3].ToString());
                box.SelectedIndex = 3;
                Application.DoEvents();
                Assert.Equal(150f, chart.Zoom);
            }
        }

        [Fact]
        public void ReplaceReplacesTheTextTypedBesideFindByTheTextTypedBesideReplace()
        {
            using (FrmModeler form = Open())
            {
                NewModelWithEventAndTask(form);
                Task task = BPMN20ModelUtil.GetElements(form.DiagramModel.Diagrams[0]).OfType<Task>().Single();
                string name = task.DisplayName;

                // Home > Replace: the user types in the box beside each label of the Replace tab, then Replace all.
                Click(form, "btnReplace");
                Form window = Field<Form>(form, "_findReplace");
                Control tab = AllControls(window).Single(c => c.Name == "panelExReplace");
                Func<string, TextBox> beside = text =>
                {
                    Label label = tab.Controls.OfType<Label>().Single(l => l.Text == text);
                    int middle = label.Top + label.Height / 2;
                    return tab.Controls.OfType<TextBox>().Single(b => b.Top <= middle && middle <= b.Bottom && b.Left >= label.Right);
                };
                beside("Find").Text = "Task";
                beside("Replace").Text = "Job";
                AllControls(tab).OfType<Button>().Single(b => b.Name == "btnReplaceAll").PerformClick();
                // The window hides when closed, to be shown again; disposed, it is left to no later test.
                window.Dispose();

                Assert.Equal(name.Replace("Task", "Job"), task.DisplayName);
            }
        }

        [Fact]
        public void ImportVisioShowsTheStencilChoiceWithinItsDialog()
        {
            using (FrmModeler form = Open())
            {
                NewModelWithEventAndTask(form);
                string[] shown = null;
                bool overlap = true;
                _answers["ControlDialog"] = dialog =>
                {
                    // The label, the stencil list with the stencil chosen and the Configure link, each within the
                    // dialog and none over another (they all lay at one spot, the link over the stencil's name).
                    Control[] choice = AllControls(dialog).Where(c => (c.Name == "ulChooseStencil" || c.Name == "uceChooseStencil" || c.Name == "lnkConfigure")
                        && c.Visible && Seen(c.Parent, c.RectangleToScreen(c.ClientRectangle))).ToArray();
                    shown = choice.Select(c => c.Text).ToArray();
                    overlap = choice.Any(a => choice.Any(b => a != b && a.Bounds.IntersectsWith(b.Bounds)));
                    dialog.DialogResult = DialogResult.Cancel;
                };
                Click(form, "btnImportVisio");

                Assert.Equal(new[] { "Configure", "Choose stencil", "Visio Basic Flowchart" }, shown);
                Assert.False(overlap);
            }
        }

        [Fact]
        public void ScenarioPropertiesShowTheScenarioStartAsADate()
        {
            using (FrmModeler form = Open())
            {
                NewModelWithEventAndTask(form);
                Click(form, "btnSimulationView");
                string start = null, date = null;
                _answers["ControlDialog"] = dialog =>
                {
                    DateTimePicker editor = AllControls(dialog).OfType<DateTimePicker>().Single();
                    start = editor.Text;
                    date = editor.Value.ToString("M/d/yyyy", System.Globalization.CultureInfo.GetCultureInfo("en-US"));
                    dialog.DialogResult = DialogResult.Cancel;
                };
                Click(form, "btnScenarioProperties");

                // The start editor shows its date (it showed its mask, "{date}", read as a custom date format).
                Assert.Equal(date, start);
            }
        }
    }
}
