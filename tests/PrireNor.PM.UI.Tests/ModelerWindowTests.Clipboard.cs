/*
 * Drives the modeler window with simulated mouse events and ribbon clicks on a model holding a
 * start event and a task. It checks what the diagram's context menus offer, that Copy then Paste
 * leaves two tasks with the same name and different ids, and that Find selects the task its typed
 * text matches. Each test opens its own window and builds the model through
 * NewModelWithEventAndTask. Open context menus are read by reflection from ToolStripManager's
 * private static list.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    /// <summary>
    /// The diagram's context menu, Copy and Paste, and Find, on a new model holding a start
    /// event and a task joined by a sequence flow, all dropped from the stencil.
    /// </summary>
    public partial class ModelerWindowTests
    {
        /// <summary>
        /// Builds on NewModelWithAStartEventAndATask, then clicks at (500, 400), a point the tests
        /// use as empty diagram, so later mouse events reach the diagram and not the name editor.
        /// </summary>
        private static PrireNor.PM.UI.Controls.DiagramFlowChart NewModelWithEventAndTask(FrmModeler form)
        {
            var chart = NewModelWithAStartEventAndATask(form);
            // A press on the diagram's empty part ends the name editor of the last drop.
            Send(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 500, 400, 0));
            Send(chart, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 500, 400, 0));
            return chart;
        }

        /// <summary>The context menus open on the screen.</summary>
        private static ContextMenuStrip[] OpenMenus()
        {
            // ToolStripManager keeps its tool strips in the non-public static field toolstrips,
            // and entries can be WeakReferences, so each one is unwrapped to its Target before
            // filtering.
            var strips = (System.Collections.IEnumerable)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // Only visible ContextMenuStrip instances are kept, so a strip that has already been
            // closed is not counted.
            return strips.Cast<object>().Select(s => s is WeakReference w ? w.Target : s).OfType<ContextMenuStrip>().Where(m => m.Visible).ToArray();
        }

        [Fact]
        public void RightClickOnTheDiagramOpensItsContextMenu()
        {
            using (FrmModeler form = Open())
            {
                var chart = NewModelWithEventAndTask(form);
                // A right click on the empty diagram, nothing copied: the menu without Paste.
                Clipboard.Clear();
                Send(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 500, 400, 0));
                Send(chart, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 500, 400, 0));
                // Assert.Single fails if more than one menu is open, which is why each menu is
                // closed once it has been checked.
                ContextMenuStrip menu = Assert.Single(OpenMenus());
                Assert.Equal(new[] { "Pool properties", "", "Diagram properties" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
                menu.Close();
            }
        }

        [Fact]
        public void RightClickOnATransactionOffersToAttachACancelEventAndOnATaskNot()
        {
            using (FrmModeler form = Open())
            {
                var chart = NewModelWithEventAndTask(form);
                Drop(chart, ElementType.SubProcess, 450, 170, ElementTypeOptions.TransactionSubProcess);
                // This left click on empty diagram ends the edit of the sub-process drop, as the
                // click in NewModelWithEventAndTask does for the task.
                Send(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 50, 400, 0));
                Send(chart, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 50, 400, 0));
                // Checks that the dropped sub-process is a Transaction, so the Cancel entry
                // checked below belongs to that kind.
                Assert.IsType<Transaction>(BPMN20ModelUtil.GetElements(form.DiagramModel.Diagrams[0]).OfType<SubProcess>().Single());

                // The shape right-clicked; the entries of its menu's Attach event submenu.
                Func<PrireNor.PM.UI.Shapes20.BaseShape, string[]> attachable = shape =>
                {
                    // Shape centers are in diagram coordinates; DiagramToPoint turns them into the
                    // control pixels that mouse events take.
                    System.Drawing.Point at = chart.DiagramToPoint(shape.Center);
                    Send(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, at.X, at.Y, 0));
                    Send(chart, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, at.X, at.Y, 0));
                    ContextMenuStrip menu = Assert.Single(OpenMenus());
                    Assert.Contains(menu.Items.Cast<ToolStripItem>(), i => i.Text == PrireNor.PM.Resources.UI.MenuStrings.AttachEvent);
                    menu.Close();
                    // The submenu is not looked up among the open menus: its tools are read from
                    // the private _attachEventMenu of the chart's _menuManager and compared by
                    // their keys.
                    object menus = Field<object>(chart, "_menuManager");
                    var submenu = Field<Infragistics.Win.UltraWinToolbars.PopupMenuTool>(menus, "_attachEventMenu");
                    return submenu.Tools.Cast<Infragistics.Win.UltraWinToolbars.ToolBase>().Select(t => t.Key).ToArray();
                };
                // On the task, a timer event can be attached but no cancel event; on the
                // transaction, the cancel event is offered.
                string[] onTask = attachable(chart.Shapes.Values.OfType<PrireNor.PM.UI.Shapes20.TaskShape>().Single());
                Assert.Contains("AttachTimerEvent", onTask);
                Assert.DoesNotContain("AttachCancelEvent", onTask);
                Assert.Contains("AttachCancelEvent", attachable(chart.Shapes.Values.OfType<PrireNor.PM.UI.Shapes20.SubProcessShape>().Single()));
            }
        }

        [Fact]
        public void TaskCopiedAndPastedFromTheRibbonIsAddedToTheDiagram()
        {
            using (FrmModeler form = Open())
            {
                var chart = NewModelWithEventAndTask(form);
                Collaboration diagram = form.DiagramModel.Diagrams[0];
                Task task = BPMN20ModelUtil.GetElements(diagram).OfType<Task>().Single();
                task.DisplayName = "Check order";

                // The task pressed, then Home's Copy and Paste.
                Send(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 210, 170, 0));
                Send(chart, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 210, 170, 0));
                Click(form, "btnCopy");
                Click(form, "btnPaste");
                Task[] tasks = BPMN20ModelUtil.GetElements(diagram).OfType<Task>().ToArray();
                // On failure, the messages gathered in _messages are joined into the assertion's
                // text.
                Assert.True(tasks.Length == 2, string.Join(" | ", _messages));
                // The pasted copy gets its own Id but keeps the DisplayName.
                Assert.NotEqual(tasks[0].Id, tasks[1].Id);
                Assert.All(tasks, t => Assert.Equal("Check order", t.DisplayName));
            }
        }

        [Fact]
        public void FindFromTheRibbonSelectsTheTaskFoundByItsName()
        {
            using (FrmModeler form = Open())
            {
                var chart = NewModelWithEventAndTask(form);
                Task task = BPMN20ModelUtil.GetElements(form.DiagramModel.Diagrams[0]).OfType<Task>().Single();
                task.DisplayName = "Check order";

                // Find: the name typed in the Find window's box, then Find next.
                Click(form, "btnFind");
                // Single fails unless exactly one open form is named FindReplaceForm.
                Form find = Application.OpenForms.Cast<Form>().Single(f => f.Name == "FindReplaceForm");
                Assert.True(find.Visible, string.Join(" | ", _messages));
                // uteFind1 and btnFindNext1 are private fields of the Find window, reached by
                // reflection.
                Field<Control>(find, "uteFind1").Text = "check";
                Field<DevComponents.DotNetBar.ButtonX>(find, "btnFindNext1").PerformClick();
                // DoEvents runs the messages queued by Find next before the selection is read.
                Application.DoEvents();
                var selected = chart.GetSelectedShapes().OfType<PrireNor.PM.UI.Shapes20.BaseShape>().Select(s => s.BpmnElement.Id).ToArray();
                // Lowercase "check" matches "Check order", and only the task is selected, not the
                // start event.
                Assert.Equal(new[] { task.Id }, selected);
                find.Close();
            }
        }
    }
}
