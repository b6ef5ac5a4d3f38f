using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    public partial class ModelerWindowTests
    {
        /// <summary>
        /// The window is never left with no model: its commands all act on the open model. At the
        /// start the welcome screen shows; its Open a model, cancelled in the file dialog, leaves a new model.
        /// </summary>
        [Fact]
        public void P4_TheWelcomeScreensOpenCancelledLeavesANewModel()
        {
            bool welcomed = false;
            _answers["BasicForm"] = window =>
            {
                LinkLabel open = AllControls(window).OfType<LinkLabel>().FirstOrDefault(l => l.Text == "Open a model");
                if (open == null) { window.DialogResult = DialogResult.Cancel; return; }
                welcomed = true;
                ClickLink(open);
            };
            using (FrmModeler form = Open())
            {
                for (int i = 0; i < 50 && form.DiagramModel == null; i++) { System.Threading.Thread.Sleep(100); Application.DoEvents(); }
                Assert.True(welcomed);
                Assert.NotNull(form.DiagramModel);
                Assert.Single(form.DiagramModel.Diagrams);
            }
        }
    }
}
