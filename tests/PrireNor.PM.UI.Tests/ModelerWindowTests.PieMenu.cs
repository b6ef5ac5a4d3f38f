using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Shapes20;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    /// <summary>
    /// The pie menu around the shape under the mouse: in edit mode its element icons drag a new element joined to the
    /// selected shape; in the simulation view its parameter icons open the element's parameters; and a
    /// run at the diagram's level keeps the parameters that level offers.
    /// </summary>
    public partial class ModelerWindowTests
    {
        /// <summary>
        /// The shape pressed (to select it), then the mouse moved from the diagram's corner onto it: its pie menu shows
        /// around it; the point of the icon.
        /// </summary>
        private static Point PieMenuIcon(DiagramFlowChart chart, BaseShape shape, int icon, bool select = true)
        {
            Point at = chart.DiagramToPoint(shape.Center);
            // The pointer itself is put there too, so that no move of it that the window reports elsewhere follows.
            Cursor.Position = chart.PointToScreen(at);
            if (select) StencilPress(chart, MouseButtons.Left, at, at);
            // The diagram's thumbnail, drawn a moment after a change, hides the pie menu until the mouse comes onto a
            // shape again.
            for (System.DateTime end = System.DateTime.Now.AddMilliseconds(300); System.DateTime.Now < end;) Application.DoEvents();
            Send(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
            Send(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, at.X, at.Y, 0));
            Assert.True(chart.PieMenu.Visible && chart.PieMenu.ShowIcons);
            Pie.PieMenuIcon item = chart.PieMenu.Icons[icon];
            return chart.DiagramToPoint(new PointF(chart.PieMenu.X + item.X + item.Width / 2, chart.PieMenu.Y + item.Y + item.Height / 2));
        }

        /// <summary>
        /// The shape selected, the mouse pressed on its pie menu's icon and let go at a point: the drag follows the
        /// pointer; once the diagram has said it takes the dragged element, the pointer moves on a pixel and the
        /// button is let go there.
        /// </summary>
        private static void DragPieMenuIcon(DiagramFlowChart chart, BaseShape shape, int icon, PointF to)
        {
            Point at = PieMenuIcon(chart, shape, icon);
            Cursor.Position = chart.PointToScreen(chart.DiagramToPoint(to));
            bool accepted = false, released = false;
            GiveFeedbackEventHandler feedback = (s, e) =>
            {
                if (accepted || e.Effect == DragDropEffects.None) return;
                accepted = true;
                Cursor.Position = new Point(Cursor.Position.X + 1, Cursor.Position.Y);
            };
            QueryContinueDragEventHandler release = (s, e) =>
            {
                if (accepted && !released) { released = true; e.Action = DragAction.Drop; }
            };
            chart.GiveFeedback += feedback;
            chart.QueryContinueDrag += release;
            Send(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0));
            chart.QueryContinueDrag -= release;
            chart.GiveFeedback -= feedback;
        }

        [Fact]
        public void TheGatewayIconOfASelectedTasksPieMenuDraggedToTheSideAddsAGatewayJoinedToTheTask()
        {
            using (FrmModeler form = Open())
            {
                var chart = NewModelWithAStartEventAndATask(form);
                Collaboration diagram = form.DiagramModel.Diagrams[0];
                TaskShape task = chart.Shapes.Values.OfType<TaskShape>().Single();
                // The task's icons: task, gateway, event, end event, data object, annotation.
                DragPieMenuIcon(chart, task, 1, new PointF(task.Center.X + 200, task.Center.Y));
                Send(chart.Controls[0], "OnKeyPress", new KeyPressEventArgs('\r'));

                Gateway gateway = Assert.Single(BPMN20ModelUtil.GetElements(diagram).OfType<Gateway>());
                Assert.IsAssignableFrom<Task>(Assert.Single(gateway.IncomingSequenceFlows).Source);
                // Beside the task, on its line.
                Assert.Equal(task.Center.Y, gateway.GraphicalProperties.Center.Y, 0);
                Assert.True(gateway.GraphicalProperties.Center.X > task.Center.X + 100);
                Click(form, "btnUndo");
                Click(form, "btnUndo");
                Assert.Empty(BPMN20ModelUtil.GetElements(diagram).OfType<Gateway>());
            }
        }

        [Fact]
        public void ThePieMenuOfAShapeIsDrawnOverTheShapesIcons()
        {
            using (FrmModeler form = Open())
            using (var picture = new Bitmap(24, 24))
            {
                Click(form, "btnNew");
                var chart = ActiveChart(form);
                Drop(chart, ElementType.NoneStart, 200, 200);
                Send(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 500, 400, 0));
                Send(chart, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 500, 400, 0));
                EventShape start = chart.Shapes.Values.OfType<EventShape>().Single();
                // A mark on the event's top edge, as the spelling check puts there: its 24-pixel picture (the program's
                // pictures are blank placeholders here) an opaque red square.
                using (Graphics g = Graphics.FromImage(picture)) g.Clear(Color.Red);
                var mark = new ShapeIcon(start, ShapeIconOrientation.Top, picture, "SpellChecker");
                var area = new RectangleF(start.X + start.Width / 2 - 12, start.Y - 12, 24, 24);

                // The pie menu's icon that meets the mark, under the mouse (lit up).
                PieMenuIcon(chart, start, 0);
                System.Func<Pie.PieMenuIcon, RectangleF> bounds = i => new RectangleF(chart.PieMenu.X + i.X, chart.PieMenu.Y + i.Y, i.Width, i.Height);
                Pie.PieMenuIcon item = Assert.Single(chart.PieMenu.Icons, i => i.Visible && area.IntersectsWith(bounds(i)));
                RectangleF both = RectangleF.Intersect(area, bounds(item));
                Point shared = chart.DiagramToPoint(new PointF(both.X + both.Width / 2, both.Y + both.Height / 2));
                System.Func<Color> drawn = () =>
                {
                    Point at = PieMenuIcon(chart, start, chart.PieMenu.Icons.IndexOf(item), select: false);
                    Send(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, at.X, at.Y, 0));
                    Assert.Equal(Pie.PieMenuIconState.Over, item.State);
                    using (var diagram = new Bitmap(chart.ClientSize.Width, chart.ClientSize.Height))
                    {
                        using (Graphics g = Graphics.FromImage(diagram)) Send(chart, "OnPaint", new PaintEventArgs(g, chart.ClientRectangle));
                        return diagram.GetPixel(shared.X, shared.Y);
                    }
                };

                // Where they meet, the lit icon shows as it does without the mark: the menu is drawn over it.
                Color plain = drawn();
                start.Icons.Add(mark);
                Assert.Equal(plain, drawn());
                Assert.NotEqual(Color.Red.ToArgb(), plain.ToArgb());
                start.Icons.Remove(ShapeIconOrientation.Top);
            }
        }

        [Fact]
        public void ThePieMenusControlIconOfAStartEventInTheSimulationViewOpensItsParameters()
        {
            using (FrmModeler form = Open())
            {
                NewModelWithAStartEventAndATask(form);
                Click(form, "btnSimulationView");
                Control view = AllControls(form).Single(c => c.GetType().Name == "SimulationDiagramView");
                DiagramFlowChart chart = AllControls(view).OfType<DiagramFlowChart>().Single();
                EventShape start = chart.Shapes.Values.OfType<EventShape>().Single();
                // A start event's only icon: its control parameters (the trigger count).
                Point icon = PieMenuIcon(chart, start, 0);
                Assert.Equal(PrireNor.PM.UI.Controls.Simulation.UIElementParameterType.Control, chart.PieMenu.Icons.Single().Tag);
                bool editor = false;
                _answers["ControlDialog"] = dialog =>
                {
                    editor = AllControls(dialog).Any(c => c.GetType().Name == "ElementParametersEditorView");
                    dialog.DialogResult = DialogResult.Cancel;
                };
                Send(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, icon.X, icon.Y, 0));
                Assert.True(editor, string.Join(" | ", _messages));
                Assert.IsType<StartEvent>(Field<GraphicalElementBase>(view, "_selectedElement"));
            }
        }

        [Fact]
        public void ARunAtTheDiagramsLevelHandsTheSimulationTheStartEventsTriggerCount()
        {
            string input = Path.Combine(PrireNor.PM.BusinessEntities.DiagramModel.TEMP_PATH, "BPSim", "Input.xml");
            File.Delete(input);
            using (FrmModeler form = Open())
            {
                NewModelWithAStartEventAndATask(form);
                Click(form, "btnSimulationView");
                _answers["ControlDialog"] = dialog =>
                {
                    StartSimulationUntilItFails(dialog);
                    dialog.DialogResult = DialogResult.Cancel;
                };
                Click(form, "btnRunSimulation");
                Assert.Contains(_messages, m => m.Contains("Simulation Failed"));
            }

            // The input the run wrote for the simulator: the start event's parameters hold its trigger count.
            var doc = System.Xml.Linq.XDocument.Load(input);
            Assert.Contains(doc.Descendants(), e => e.Name.LocalName == "TriggerCount" && e.Parent.Parent.Name.LocalName == "ElementParameters");
        }

        [Fact]
        public void TheEndEventAndDataObjectIconsOfASelectedTasksPieMenuDraggedAsideAddThemJoinedToTheTask()
        {
            using (FrmModeler form = Open())
            {
                var chart = NewModelWithAStartEventAndATask(form);
                Collaboration diagram = form.DiagramModel.Diagrams[0];
                TaskShape task = chart.Shapes.Values.OfType<TaskShape>().Single();

                // The end event icon dragged to the right: a none end event joined to the task by a sequence flow.
                DragPieMenuIcon(chart, task, 3, new PointF(task.Center.X + 200, task.Center.Y));
                Send(chart.Controls[0], "OnKeyPress", new KeyPressEventArgs('\r'));
                EndEvent end = Assert.Single(BPMN20ModelUtil.GetElements(diagram).OfType<EndEvent>());
                Assert.Equal(ElementType.NoneEnd, PrireNor.PM.BusinessLogic.ElementFactory.GetElementFactory().GetElementType(end).Type);
                Assert.IsAssignableFrom<Task>(Assert.Single(end.IncomingSequenceFlows).Source);

                // The data object icon dragged below: the data object joined to the task by an association, its
                // name editor open.
                DragPieMenuIcon(chart, task, 4, new PointF(task.Center.X, task.Center.Y + 150));
                foreach (char key in "Invoice\r") Send(chart.Controls[0], "OnKeyPress", new KeyPressEventArgs(key));
                var data = Assert.Single(BPMN20ModelUtil.GetElements(diagram).OfType<PrireNor.PM.BusinessEntities.BPMN20.DataObject>());
                Assert.Equal("Invoice", data.DisplayName);
                var association = (Association)Assert.Single(chart.Lines.Values.OfType<ConnectingShape>(), l => l.BpmnConnectingObject is Association).BpmnConnectingObject;
                Assert.Equal(new GraphicalElementBase[] { task.BpmnElement, data }, new[] { association.Source, association.Target });
            }
        }

        [Fact]
        public void AfterARunTheControlIconOfTheStartEventUnderTheMouseOpensItsParametersWithTheTriggerCount()
        {
            using (FrmModeler form = Open())
            {
                NewModelWithAStartEventAndATask(form);
                Click(form, "btnSimulationView");
                _answers["ControlDialog"] = dialog =>
                {
                    StartSimulationUntilItFails(dialog);
                    dialog.DialogResult = DialogResult.Cancel;
                };
                Click(form, "btnRunSimulation");
                Control view = AllControls(form).Single(c => c.GetType().Name == "SimulationDiagramView");
                DiagramFlowChart chart = AllControls(view).OfType<DiagramFlowChart>().Single();
                EventShape start = chart.Shapes.Values.OfType<EventShape>().Single();

                // The mouse moved onto the start event shows its icon without a click; a press on it opens the
                // editor with the trigger count the run gave the start event.
                Point icon = PieMenuIcon(chart, start, 0, select: false);
                string values = null;
                _answers["ControlDialog"] = dialog =>
                {
                    Control editor = AllControls(dialog).Single(c => c.GetType().Name == "ElementParametersEditorView");
                    object model = Field<object>(editor, "_presentationModel");
                    values = Newtonsoft.Json.JsonConvert.SerializeObject(model.GetType().GetProperty("ParametersValues").GetValue(model));
                    dialog.DialogResult = DialogResult.Cancel;
                };
                Send(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, icon.X, icon.Y, 0));
                Assert.True(values != null, string.Join(" | ", _messages));
                Assert.Contains("TriggerCount", values);
                Assert.Contains("\"1000\"", values);
            }
        }
    }
}
