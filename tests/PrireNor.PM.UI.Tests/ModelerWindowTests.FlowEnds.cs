using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.UI.Shapes20;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    /// <summary>A flow dropped apart from the shapes, joined to them by dragging its ends' handles.</summary>
    public partial class ModelerWindowTests
    {
        [Fact]
        public void AFlowsEndsDraggedOntoShapesJoinThemWhereTheDiagramsRulesAllow()
        {
            using (FrmModeler form = Open())
            {
                Click(form, "btnNew");
                var chart = ActiveChart(form);
                Drop(chart, ElementType.NoneStart, 100, 100);
                Drop(chart, ElementType.AbstractTask, 400, 300);
                Drop(chart, ElementType.SequenceFlow, 250, 500);
                var line = chart.Lines.Values.OfType<ConnectingShape>().Single();
                Collaboration diagram = form.DiagramModel.Diagrams[0];
                // The model's flow (each change puts a new copy in the model).
                System.Func<SequenceFlow> flow = () => BPMN20ModelUtil.GetElements(diagram).OfType<SequenceFlow>().Single();
                Point start = chart.DiagramToPoint(BPMN20ModelUtil.GetElements(diagram).OfType<StartEvent>().Single().GraphicalProperties.Center);
                Point task = chart.DiagramToPoint(BPMN20ModelUtil.GetElements(diagram).OfType<Task>().Single().GraphicalProperties.Center);
                // The flow pressed (selected, its handles drawn), then a handle dragged to a point.
                System.Action<bool, Point> dragEnd = (first, to) =>
                {
                    Point mid = chart.DiagramToPoint((PointF)line.Points[1]);
                    StencilPress(chart, MouseButtons.Left, mid, mid);
                    chart.Refresh();
                    Point from = chart.DiagramToPoint(first ? line.FirstPoint : line.LastPoint);
                    StencilPress(chart, MouseButtons.Left, from, to);
                };

                dragEnd(true, start);
                Assert.IsAssignableFrom<StartEvent>(flow().Source);
                Assert.Null(flow().Target);
                // A start event takes no incoming flow: the end is left where it was let go.
                dragEnd(false, start);
                Assert.Null(flow().Target);
                dragEnd(false, task);
                Assert.IsAssignableFrom<Task>(flow().Target);
                Assert.IsAssignableFrom<StartEvent>(flow().Source);
            }
        }
    }
}
