/*
 * Drives the modeler window through its stencil as a user would: each test builds a diagram by
 * drops and mouse presses on the active chart and checks the BPMN model behind it. Most tests then
 * save through a queued file pick and open the file in a fresh window to check the shapes drawn
 * there. ActiveChart reaches the chart by reflection, and StencilPress sends a down, move and up
 * straight to the chart's handlers. A pick or an answer must be queued or set before the click
 * that opens its dialog, since the dialog answerer reads it while the dialog is up.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.UI.Shapes20;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    /// <summary>
    /// Modelling with the stencil's Pool, Message flow and event-based gateways, and a gateway's default flow chosen in
    /// the flow's context menu (a dropped flow reaches from 55, 35 above left of where it is dropped to as much
    /// below right, and joins the shapes there).
    /// </summary>
    public partial class ModelerWindowTests
    {
        private static PrireNor.PM.UI.Controls.DiagramFlowChart ActiveChart(FrmModeler form)
        {
            // The lookup accepts a public or a non-public instance property, and the result is
            // cast to the chart type the stencil helpers work on.
            return (PrireNor.PM.UI.Controls.DiagramFlowChart)typeof(FrmModeler).GetProperty("ActiveDiagram", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
        }

        /// <summary>A press and release of the mouse button on the diagram, the mouse moved between them.</summary>
        private static void StencilPress(Control chart, MouseButtons button, Point from, Point to)
        {
            // The press and release carry a click count of 1 and the move a count of 0; with from
            // equal to to, the three make a plain click.
            Send(chart, "OnMouseDown", new MouseEventArgs(button, 1, from.X, from.Y, 0));
            Send(chart, "OnMouseMove", new MouseEventArgs(button, 0, to.X, to.Y, 0));
            Send(chart, "OnMouseUp", new MouseEventArgs(button, 1, to.X, to.Y, 0));
        }

        [Fact]
        public void StencilPoolsDroppedJoinedByADroppedMessageFlowAndOpenedOnTheDiagram()
        {
            // The file lies in the per-test temporary folder, which Dispose deletes.
            string file = Path.Combine(_home, "Pools.bpm");
            using (FrmModeler form = Open())
            {
                Click(form, "btnNew");
                var chart = ActiveChart(form);
                // Two pools (700 by 350, from the diagram's left edge) dropped one below the other; a message flow
                // dropped between them.
                Drop(chart, ElementType.Participant, 300, 200);
                // The drop opens the name editor; the name typed there shows in the pool's band.
                foreach (char key in "Supplier\r") Send(chart.Controls[0], "OnKeyPress", new KeyPressEventArgs(key));
                // The typed "\r" ends the editor, so the name is already on the single pool shape.
                Assert.Equal("Supplier", chart.Shapes.Values.OfType<ParticipantShape>().Single().Text);
                Drop(chart, ElementType.Participant, 300, 600);
                // The diagram scrolled to show the second pool: the flow dropped where the diagram's 300, 400 is.
                Point between = chart.DiagramToPoint(new PointF(300, 400));
                Drop(chart, ElementType.MessageFlow, between.X, between.Y);

                Collaboration diagram = form.DiagramModel.Diagrams[0];
                // The new model's diagram also holds a main participant, so only the two dropped
                // pools are kept.
                Participant[] pools = diagram.Participants.Where(p => !p.IsMainParticipant).ToArray();
                Assert.Equal(2, pools.Length);
                MessageFlow flow = Assert.Single(diagram.MessageFlows);
                // The order matters: the first pool dropped must be the flow's source and the
                // second its target.
                Assert.Equal(new[] { pools[0], pools[1] }, new[] { flow.Source, flow.Target });
                _picks.Enqueue(file);
                Click(form, "btnSave");
            }

            // A second window reads the saved file, so the check covers what was written rather
            // than the model held in memory.
            using (FrmModeler form = Open())
            {
                _picks.Enqueue(file);
                Click(form, "btnOpen");
                var chart = ActiveChart(form);
                Assert.Equal(2, chart.Shapes.Values.OfType<ParticipantShape>().Count());
                Assert.Single(chart.Lines.Values.OfType<ConnectingShape>(), l => l.BpmnConnectingObjectType == ConnectingObjectType.MessageFlow);
            }
        }

        [Fact]
        public void StencilEventBasedGatewaysDroppedJoinedAndOpenedOnTheDiagram()
        {
            string file = Path.Combine(_home, "EventBased.bpm");
            // The comparisons below are ordered, so the gateways must come back in the order they
            // are dropped.
            var kinds = new[] { ElementType.EventBasedGateway, ElementType.EventBasedGatewayExclusive, ElementType.EventBasedGatewayParallel };
            using (FrmModeler form = Open())
            {
                Click(form, "btnNew");
                var chart = ActiveChart(form);
                // The event-based gateway between a start event and a task, joined by dropped flows; the
                // instantiating exclusive and parallel ones beside them.
                Drop(chart, ElementType.NoneStart, 100, 100);
                Drop(chart, ElementType.EventBasedGateway, 210, 170);
                Drop(chart, ElementType.AbstractTask, 320, 240);
                // Per the class summary, a flow dropped at 155, 135 reaches from 100, 100 (the
                // start event) to 210, 170 (the gateway).
                Drop(chart, ElementType.SequenceFlow, 155, 135);
                // 265, 205 spans from 210, 170 (the gateway) to 320, 240 (the task).
                Drop(chart, ElementType.SequenceFlow, 265, 205);
                Drop(chart, ElementType.EventBasedGatewayExclusive, 500, 100);
                Drop(chart, ElementType.EventBasedGatewayParallel, 500, 300);

                Collaboration diagram = form.DiagramModel.Diagrams[0];
                Assert.Equal(kinds, BPMN20ModelUtil.GetElements(diagram).OfType<EventBasedGateway>().Select(g => g.ElementType).ToArray());
                EventBasedGateway gateway = BPMN20ModelUtil.GetElements(diagram).OfType<EventBasedGateway>().First();
                // A dropped gateway must get a size in its graphical properties.
                Assert.False(gateway.GraphicalProperties.Size.IsEmpty);
                Assert.Single(gateway.IncomingSequenceFlows);
                Assert.IsAssignableFrom<Task>(Assert.Single(gateway.OutgoingSequenceFlows).Target);
                _picks.Enqueue(file);
                Click(form, "btnSave");
                // On failure the message windows shown are given as the reason.
                Assert.True(File.Exists(file), string.Join(" | ", _messages));
            }

            using (FrmModeler form = Open())
            {
                _picks.Enqueue(file);
                Click(form, "btnOpen");
                var chart = ActiveChart(form);
                Assert.Equal(kinds, chart.Shapes.Values.OfType<GatewayShape>().Select(g => g.BpmnElementType.Type).ToArray());
                // The two sequence flows come back as connecting shapes.
                Assert.Equal(2, chart.Lines.Values.OfType<ConnectingShape>().Count());
            }
        }

        [Fact]
        public void DefaultChosenInAGatewayFlowsContextMenuIsTheGatewaysDefaultDrawnSoWhenOpened()
        {
            string file = Path.Combine(_home, "Default.bpm");
            string defaultFlowId;
            using (FrmModeler form = Open())
            {
                Click(form, "btnNew");
                var chart = ActiveChart(form);
                // An exclusive gateway joined to a task, the task dragged up, then joined to a second task.
                Drop(chart, ElementType.ExclusiveGateway, 150, 200);
                Drop(chart, ElementType.AbstractTask, 270, 240);
                // The flow spans 155, 185 to 265, 255, reaching from the gateway at 150, 200 to
                // the task at 270, 240.
                Drop(chart, ElementType.SequenceFlow, 210, 220);
                // A click far from every shape, made before the drag that follows.
                StencilPress(chart, MouseButtons.Left, new Point(600, 500), new Point(600, 500));
                // The task is dragged 100 right and 120 up, which frees 270, 240 for the second
                // task and its flow.
                StencilPress(chart, MouseButtons.Left, new Point(270, 240), new Point(370, 120));
                Drop(chart, ElementType.AbstractTask, 270, 240);
                Drop(chart, ElementType.SequenceFlow, 210, 220);
                StencilPress(chart, MouseButtons.Left, new Point(600, 500), new Point(600, 500));

                // The second flow right-clicked on its last stretch, then its menu's Default.
                ConnectingShape line = chart.Lines.Values.OfType<ConnectingShape>().Last();
                PointF[] points = line.PathPoints;
                // Takes the midpoint of the path's last two points, in diagram units, and turns it
                // into chart coordinates. If those points were 200, 220 and 260, 220, the press
                // would land on diagram 230, 220.
                Point onLine = chart.DiagramToPoint(new PointF((points[points.Length - 2].X + points[points.Length - 1].X) / 2, (points[points.Length - 2].Y + points[points.Length - 1].Y) / 2));
                StencilPress(chart, MouseButtons.Right, onLine, onLine);
                // Exactly one context menu must be open; its item is found by the resource text
                // the menu shows.
                ContextMenuStrip menu = Assert.Single(OpenMenus());
                menu.Items.Cast<ToolStripItem>().Single(i => i.Text == PrireNor.PM.Resources.UI.MenuStrings.IsDefaultKey).PerformClick();
                // Lets the menu's handlers finish before the model is read.
                Application.DoEvents();

                var flow = (SequenceFlow)line.BpmnConnectingObject;
                ExclusiveGateway gateway = BPMN20ModelUtil.GetElements(form.DiagramModel.Diagrams[0]).OfType<ExclusiveGateway>().Single();
                // The default is checked three ways: the flow's condition type, the gateway's
                // DefaultSequenceFlow and the line's own mark.
                Assert.Equal(ConditionType.Default, flow.ConditionType);
                Assert.Equal(flow.Id, gateway.DefaultSequenceFlow.Id);
                Assert.True(line.IsDefault);
                // The id is kept as a string because the reopened window builds new objects.
                defaultFlowId = flow.Id.ToString();
                _picks.Enqueue(file);
                Click(form, "btnSave");
            }

            using (FrmModeler form = Open())
            {
                _picks.Enqueue(file);
                Click(form, "btnOpen");
                var chart = ActiveChart(form);
                ExclusiveGateway gateway = BPMN20ModelUtil.GetElements(form.DiagramModel.Diagrams[0]).OfType<ExclusiveGateway>().Single();
                Assert.Equal(defaultFlowId, gateway.DefaultSequenceFlow.Id.ToString());
                // Only one of the two lines may carry the default mark after opening.
                ConnectingShape marked = Assert.Single(chart.Lines.Values.OfType<ConnectingShape>(), l => l.IsDefault);
                Assert.Equal(defaultFlowId, marked.BpmnConnectingObject.Id.ToString());

                // The other flow made the default in the opened model.
                ConnectingShape other = chart.Lines.Values.OfType<ConnectingShape>().Single(l => !l.IsDefault);
                PointF[] points = other.PathPoints;
                Point onLine = chart.DiagramToPoint(new PointF((points[points.Length - 2].X + points[points.Length - 1].X) / 2, (points[points.Length - 2].Y + points[points.Length - 1].Y) / 2));
                StencilPress(chart, MouseButtons.Right, onLine, onLine);
                Assert.Single(OpenMenus()).Items.Cast<ToolStripItem>().Single(i => i.Text == PrireNor.PM.Resources.UI.MenuStrings.IsDefaultKey).PerformClick();
                Application.DoEvents();
                Assert.Equal(other.BpmnConnectingObject.Id, gateway.DefaultSequenceFlow.Id);
                Assert.True(other.IsDefault);
                // Making a second flow the default removes the mark from the first.
                Assert.False(marked.IsDefault);

                // Default chosen again on that flow takes it back: the flow is conditional and the gateway has no default.
                StencilPress(chart, MouseButtons.Right, onLine, onLine);
                Assert.Single(OpenMenus()).Items.Cast<ToolStripItem>().Single(i => i.Text == PrireNor.PM.Resources.UI.MenuStrings.IsDefaultKey).PerformClick();
                Application.DoEvents();
                Assert.Equal(ConditionType.Expression, ((SequenceFlow)other.BpmnConnectingObject).ConditionType);
                Assert.Null(gateway.DefaultSequenceFlow);
                Assert.False(other.IsDefault);

                // The first flow made the default again, then given a condition in its menu's Set condition (the
                // expression editor closed with OK): it is conditional and the gateway has no default.
                points = marked.PathPoints;
                onLine = chart.DiagramToPoint(new PointF((points[points.Length - 2].X + points[points.Length - 1].X) / 2, (points[points.Length - 2].Y + points[points.Length - 1].Y) / 2));
                StencilPress(chart, MouseButtons.Right, onLine, onLine);
                Assert.Single(OpenMenus()).Items.Cast<ToolStripItem>().Single(i => i.Text == PrireNor.PM.Resources.UI.MenuStrings.IsDefaultKey).PerformClick();
                Application.DoEvents();
                Assert.Equal(marked.BpmnConnectingObject.Id, gateway.DefaultSequenceFlow.Id);
                // The expression editor is closed with OK as soon as the answerer sees it, leaving
                // the condition in place.
                _answers["ControlDialog"] = dialog => dialog.DialogResult = DialogResult.OK;
                StencilPress(chart, MouseButtons.Right, onLine, onLine);
                Assert.Single(OpenMenus()).Items.Cast<ToolStripItem>().Single(i => i.Text == PrireNor.PM.Resources.UI.MenuStrings.SetCondition).PerformClick();
                Application.DoEvents();
                // Setting a condition turns the flow conditional and clears the gateway's default,
                // just as taking the default back does.
                Assert.Equal(ConditionType.Expression, ((SequenceFlow)marked.BpmnConnectingObject).ConditionType);
                Assert.Null(gateway.DefaultSequenceFlow);
                Assert.False(marked.IsDefault);
            }
        }

        [Fact]
        public void AStencilDataObjectDroppedAndPressedShowsItsNameAndItsDataObjectGroup()
        {
            using (FrmModeler form = Open())
            {
                Click(form, "btnNew");
                var chart = ActiveChart(form);
                // Only the one data object is dropped, at 150, 120.
                Drop(chart, ElementType.DataObject, 150, 120);
                var data = Assert.Single(BPMN20ModelUtil.GetElements(form.DiagramModel.Diagrams[0]).OfType<PrireNor.PM.BusinessEntities.BPMN20.DataObject>());
                Point empty = new Point(400, 120), on = new Point(150, 120);
                // A click on empty diagram at 400, 120 comes first, then the click on the data
                // object.
                StencilPress(chart, MouseButtons.Left, empty, empty);
                StencilPress(chart, MouseButtons.Left, on, on);
                Control panel = Field<Control>(form, "_elementProperties");
                // The properties panel's name box shows the data object's display name.
                Assert.Equal(data.DisplayName, AllControls(panel).Single(c => c.Name == "uteName").Text);
                // The panel holds exactly one data object properties control, the group shown for
                // this kind of element.
                Assert.Single(AllControls(panel).OfType<PrireNor.PM.UI.Controls.Property.BPMNProperties.DataObjectProperties>());
            }
        }
    }
}
