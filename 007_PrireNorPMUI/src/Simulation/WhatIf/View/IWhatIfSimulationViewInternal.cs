/*
 * Declares the internal what-if view contract: it joins the generic internal view binding over
 * WhatIfPresentationModel, its internal model and WhatIfSimulationPresenter with the public IView
 * and IDisposable, and adds showing either the results or a run error.
 */
using System;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Simulation.WhatIf.Presenter;
using PrireNor.PM.UI.Simulation.WhatIf.PresentationModel;

namespace PrireNor.PM.UI.Simulation.WhatIf.View
{
    internal interface IWhatIfSimulationViewInternal : IViewInternal<WhatIfPresentationModel, WhatIfPresentationModelInternal, IWhatIfSimulationPresenter, WhatIfSimulationPresenter, IWhatIfSimulationViewInternal>, IView<IWhatIfSimulationPresenter>, IDisposable
    {
        /// <summary>
        /// Shows the results.
        /// </summary>
        void ShowResults();

        /// <summary>
        /// Shows the error running the simulation.
        /// </summary>
        void ShowErrorRunningTheSimulation();
    }
}
