using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    /// <summary>The simulation view (View's Simulation view) closed by the Simulation tab's Close simulation view.</summary>
    public partial class ModelerWindowTests
    {
        /// <summary>Whether the control is shown on the window with room for it.</summary>
        private static bool ShownWithRoom(Control c)
        {
            Rectangle r = c.RectangleToScreen(c.ClientRectangle);
            return c.Visible && r.Width > 0 && r.Height > 0 && Seen(c, r);
        }

        [Fact]
        public void SimulationViewClosedShowsTheElementPropertiesAndValidationsAgain()
        {
            using (FrmModeler form = Open())
            {
                NewModelWithTwoTasks(form);
                Control properties = Field<Control>(form, "pdcElementProperties");
                Control validations = Field<Control>(form, "pdcValidations");
                Assert.True(ShownWithRoom(properties) && ShownWithRoom(validations));

                Click(form, "btnSimulationView");
                Assert.False(properties.Visible || validations.Visible);
                Click(form, "btnCloseSimulationView");

                // The window is as before: the element properties (right), the validations (below), the stencil and
                // the design tabs.
                Assert.True(ShownWithRoom(properties));
                Assert.True(ShownWithRoom(validations));
                Assert.True(Field<Control>(form, "bpmnStencil").Visible);
                Assert.True(Field<DevComponents.DotNetBar.RibbonTabItem>(form, "rtiHome").Visible);
                Assert.False(Field<DevComponents.DotNetBar.RibbonTabItem>(form, "rtiSimulation").Visible);
            }
        }
    }
}
