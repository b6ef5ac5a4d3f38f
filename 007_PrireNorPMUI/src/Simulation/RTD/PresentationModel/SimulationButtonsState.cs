namespace PrireNor.PM.UI.Simulation.RTD.PresentationModel
{
    /// <summary>
    /// State of the buttons of the simulation panel while a simulation runs or is animated:
    /// what the view enables, checks and shows, set by the presenter.
    /// </summary>
    internal class SimulationButtonsState
    {
        public bool CanSelectScenario { get; set; }

        public bool IsStartSimulationButtonEnabled { get; set; }

        public bool IsStopSimulationButtonEnabled { get; set; }

        public bool IsViewResultsSimulationButtonEnabled { get; set; }

        public bool IsViewResourcesCheckEnabled { get; set; }

        public bool IsViewResourcesCheckChecked { get; set; }

        /// <summary>
        /// Whether the live statistics are shown as numbers or as charts.
        /// </summary>
        public AnalysisViewType AnalysisView { get; set; }

        /// <summary>
        /// How the element statistics are drawn on the diagram (off, on, fast).
        /// </summary>
        public RTDState RTDState { get; set; }

        /// <summary>
        /// Enabled state and corner of the statistics boxes around the elements.
        /// </summary>
        public ButtonState StatisticsOrientation { get; set; }

        public ButtonState ViewTokensCompleted { get; set; }

        public ButtonState ViewTotalTime { get; set; }

        public ButtonState ViewAverageTime { get; set; }

        public ButtonState ViewTotalTimeWaiting { get; set; }

        public ButtonState ViewAvgTimeWaiting { get; set; }
    }
}
