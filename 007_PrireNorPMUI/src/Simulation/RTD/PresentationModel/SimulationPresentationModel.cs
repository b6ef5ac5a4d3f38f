using System;
using System.Collections.Generic;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Shapes20;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.Commons.MVP;

namespace PrireNor.PM.UI.Simulation.RTD.PresentationModel
{
    /// <summary>
    /// Public half of the simulation screen's state; the internal model reaches it through
    /// PublicModel.
    /// </summary>
    public class SimulationPresentationModel : IPresentationModel
    {        
        public DiagramModel DiagramModel { get; set; }
        public Collaboration Diagram { get; set; }
        public SimulationResults SimulationResults { get; set; }
    }



    /// <summary>
    /// Screen-only state for the live simulation view, kept apart from the public model.
    /// </summary>
    class SimulationPresentationModelInternal : IPresentationModelInternal<SimulationPresentationModel>
    {
        /// <summary>
        /// ButtonsState and Time have private setters, so they are created here once and are never
        /// null for the life of the model.
        /// </summary>
        public SimulationPresentationModelInternal()
        {
            ButtonsState = new SimulationButtonsState();
            Time = new Controls.Simulation.Common.PresentationModel.SimulationTime();
        }

        #region Properties

        public SimulationPresentationModel PublicModel { get; set; }

        public SimulationState SimulationState { get; set; }

        public SimulationButtonsState ButtonsState { get; private set; }
        public RTDResultsModel Results { get; set; }
        public Controls.Simulation.Common.PresentationModel.SimulationTime Time { get; private set; }

        /// <summary>
        /// Text representing simulation elapsed time unit
        /// </summary>
        public string ElapsedTimeCaptionText { get; set; }

        /// <summary>
        /// General definition of current loaded simulated process
        /// </summary>
        public Prirenor.PM.BusinessEntities.Simulation.BPSim.Scenario SelectedScenario { get; set; }

        /// <summary>
        /// Keyed by element Guid so each statistics icon's rectangle can be looked up for tooltip
        /// hit tests; may be null until assigned.
        /// </summary>
        public Dictionary<Guid, StatisticRectangle> StaticsticsContainersRectangles { get; set; }

        /// <summary>
        /// The text for showing in the tooltip, added by mouse enter event on statistics icons
        /// </summary>
        public string StatisticsToolTipText { get; set; }

        /// <summary>
        /// The location of the tootip, added by mouse enter event on statistics icons
        /// </summary>
        public System.Drawing.PointF StatisticsToolTipLocation { get; set; }

        public string ScenarioTimeUnitText { get; set; }
        #endregion

    }
}
