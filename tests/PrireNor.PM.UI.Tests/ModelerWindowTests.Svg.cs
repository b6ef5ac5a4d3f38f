using System.IO;
using System.Linq;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    /// <summary>
    /// The diagram exported as an SVG image, on a new model holding a start event and a task
    /// joined by a sequence flow.
    /// </summary>
    public partial class ModelerWindowTests
    {
        [Fact]
        public void DiagramWithASequenceFlowExportedAsSvgFromTheRibbon()
        {
            string file = Path.Combine(_home, "Orders.svg");
            using (FrmModeler form = Open())
            {
                NewModelWithEventAndTask(form);
                var elements = BPMN20ModelUtil.GetElements(form.DiagramModel.Diagrams[0]).ToArray();

                // Export image, the .svg name typed in the save dialog.
                _picks.Enqueue(file);
                Click(form, "btnExportImage");
                Assert.True(File.Exists(file) && File.ReadAllText(file).Contains("<polyline"), string.Join(" | ", _messages));
                string svg = File.ReadAllText(file);
                // The flow's line with its arrow, and the event's and the task's outlines.
                Assert.Contains("marker-end=\"url(#defMarker)\"", svg);
                Assert.Contains("<use id=\"" + elements.OfType<StartEvent>().Single().Id + "\"", svg);
                Assert.Contains("<use id=\"" + elements.OfType<Task>().Single().Id + "\"", svg);
                Assert.True(form.Visible);
            }
        }
    }
}
