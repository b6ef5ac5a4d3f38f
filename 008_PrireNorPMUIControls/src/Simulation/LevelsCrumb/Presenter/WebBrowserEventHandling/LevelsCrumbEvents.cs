using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using PrireNor.PM.BusinessEntities.EventArgs;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.Presenter.WebBrowserEventHandling
{
    /// <summary>
    /// ComVisible lets the hosted web page's script call ChangeLevel through the browser control's
    /// scripting object.
    /// </summary>
    [ComVisible(true)]
    public class LevelsCrumbEvents : ILevelsCrumbEvents
    {
        /// <summary>
        /// Occurs when a level button was clicked
        /// </summary>
        public event EventHandler<ItemEventArgs<SimulationLevel>> LevelButtonClicked;

        /// <summary>
        /// Fires the level button clicked event for the given simulation level
        /// </summary>
        public void ChangeLevel(string simulationLevel)
        {
            // A fresh event argument is built per call, so listeners never share one instance.
            PrireNor.PM.BusinessEntities.EventArgs.ItemEventArgs<Prirenor.PM.BusinessEntities.Simulation.BPSim.SimulationLevel> eventArgs
                = new BusinessEntities.EventArgs.ItemEventArgs<Prirenor.PM.BusinessEntities.Simulation.BPSim.SimulationLevel>();
            // The name must match a SimulationLevel member exactly, case included; null, empty or
            // unknown names throw before any listener is notified.
            eventArgs.Item = (SimulationLevel)Enum.Parse(typeof(SimulationLevel), simulationLevel);
            this.OnLevelButtonClicked(this, eventArgs);
        }

        /// <summary>A level button has been clicked
        /// event</summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Event arguments</param>
        protected void OnLevelButtonClicked(object sender, ItemEventArgs<Prirenor.PM.BusinessEntities.Simulation.BPSim.SimulationLevel> args)
        {
            // With no subscribers the click is silently dropped.
            if (this.LevelButtonClicked != null)
            {
                this.LevelButtonClicked(sender, args);
            }
        }
    }
}
