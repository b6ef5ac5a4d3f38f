using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    /// <summary>The Simulation tab's Run simulation (J108) on a model saved and opened again.</summary>
    public partial class ModelerWindowTests
    {
        [Fact]
        public void J108_RunSimulationOfASavedAndReopenedModelReachesTheSimulator()
        {
            string file = Path.Combine(_home, "Reopened.bpm");
            using (FrmModeler form = Open())
            {
                NewModelWithTwoTasks(form);
                _picks.Enqueue(file);
                Click(form, "btnSave");
                Assert.True(File.Exists(file), string.Join(" | ", _messages));
            }

            var log = new StringWriter();
            var listener = new System.Diagnostics.TextWriterTraceListener(log);
            System.Diagnostics.Trace.Listeners.Add(listener);
            try
            {
                using (FrmModeler form = Open())
                {
                    // Open: the saved file (as Open's dialog hands it to the window); then the simulation view and its Start simulation.
                    object opened = typeof(FrmModeler).GetMethod("OpenProject", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(form, new object[] { file });
                    Assert.True((bool)opened, string.Join(" | ", _messages));
                    Click(form, "btnSimulationView");
                    _answers["ControlDialog"] = dialog =>
                    {
                        Control view = AllControls(dialog).Single(c => c.GetType().Name == "SimulationView");
                        Field<BaseItem>(view, "BtnStartSimulation").RaiseClick();
                        for (int i = 0; i < 200 && !_messages.Any(m => m.Contains("Simulation Failed")); i++)
                        {
                            Application.DoEvents();
                            System.Threading.Thread.Sleep(50);
                        }
                        dialog.DialogResult = DialogResult.Cancel;
                    };
                    Click(form, "btnRunSimulation");
                    Assert.Contains(_messages, m => m.Contains("Simulation Failed"));
                    listener.Flush();
                    // The run got past the simulation input file's schema check, to the bridge.
                    Assert.DoesNotContain("xsd schema", log.ToString());
                    Assert.Contains("Bradetec.LSIM.Bridge", log.ToString());
                }
            }
            finally
            {
                System.Diagnostics.Trace.Listeners.Remove(listener);
            }
        }
    }
}
