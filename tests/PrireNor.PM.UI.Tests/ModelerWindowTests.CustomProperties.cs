/*
 * Adds a custom property to a single task through the properties panel. It checks the layout of
 * the new row, and checks that the typed value ends up in the model's extended attributes for that
 * task. The test drops a task, selects it, switches the panel to its custom properties tab and
 * answers the field dialog. It then types a value and presses on the diagram so the panel gives up
 * focus.
 */
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.UI.Controls.CustomProperties;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    public partial class ModelerWindowTests
    {
        [Fact]
        public void CustomPropertyAddedToATaskShowsItsValueFieldAndTheValueTypedIsKeptOnTheTask()
        {
            using (FrmModeler form = Open())
            {
                Click(form, "btnNew");
                var chart = ActiveChart(form);
                Drop(chart, ElementType.AbstractTask, 150, 120);
                // Single also asserts that the drop made exactly one task.
                Task task = BPMN20ModelUtil.GetElements(form.DiagramModel.Diagrams[0]).OfType<Task>().Single();
                // A press at 400 and then one at 150, where the task was dropped, leaves that task
                // selected, so the panel shows its properties.
                foreach (int x in new[] { 400, 150 })
                {
                    Send(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, 120, 0));
                    Send(chart, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, 120, 0));
                }
                Control panel = Field<Control>(form, "_elementProperties");
                object tabs = Field<object>(panel, "utcProperties");
                // The tab control is reached as object, so its SelectedTab is set by reflection to
                // the custom properties tab.
                tabs.GetType().GetProperty("SelectedTab").SetValue(tabs, Field<object>(panel, "tiCustomProperties"));
                Application.DoEvents();

                // Custom properties tab, Add field: the editor named "Owner", single-line text, Accept.
                _answers["ControlDialog"] = dialog =>
                {
                    AllControls(dialog).Single(c => c.Name == "uteName").Text = "Owner";
                    var type = (UltraComboEditor)AllControls(dialog).Single(c => c.Name == "uceType");
                    // The type is picked by the item's Tag rather than its text, so the choice
                    // does not depend on the caption shown.
                    type.SelectedItem = type.Items.Cast<Infragistics.Win.ValueListItem>().Single(i => Equals(i.Tag, ExtendedAttributeType.SimpleText));
                    ((Button)AllControls(dialog).Single(c => c.Name == "btnAccept")).PerformClick();
                };
                ClickLink((LinkLabel)AllControls(panel).Single(c => c.Name == "linkLabelAddField"));
                Application.DoEvents();

                // The row shows its name and, under it, its value field, both below the Add field link.
                CustomPropertyControl row = AllControls(panel).OfType<CustomPropertyControl>().Single();
                Assert.Equal("Owner", row.ControlName);
                Control link = AllControls(panel).Single(c => c.Name == "linkLabelAddField");
                Control value = row.Control;
                var valueArea = value.RectangleToScreen(value.ClientRectangle);
                // The value field must be taller than 10 pixels, and its top-left 10×10 corner
                // must actually be visible on screen, not covered or clipped.
                Assert.True(valueArea.Height > 10 && Seen(value, new System.Drawing.Rectangle(valueArea.X, valueArea.Y, 10, 10)), valueArea.ToString());
                // A row top at or below the link's bottom means the row lies below the link
                // without overlapping it.
                Assert.True(row.RectangleToScreen(row.ClientRectangle).Top >= link.RectangleToScreen(link.ClientRectangle).Bottom);

                // A value typed there; a press on the diagram leaves the panel and the value is the task's.
                value.Focus();
                value.Text = "Ann Smith";
                // The press on the diagram takes focus from the value field; the value is then
                // read back by diagram Id first and task Id second.
                Send(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 400, 120, 0));
                var values = form.DiagramModel.ExtendedAttributes.Values[form.DiagramModel.Diagrams[0].Id][task.Id].Values;
                // Single also asserts that exactly one value was stored for the task.
                Assert.Equal("Ann Smith", values.Single().Content);
            }
        }
    }
}
