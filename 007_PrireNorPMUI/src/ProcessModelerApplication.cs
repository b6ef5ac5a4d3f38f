using System;
using PrireNor.Commons.DependencyInjection.Applications;
using PrireNor.Commons.DependencyInjection.DependencyInjector;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.View;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.View;
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.View;
using PrireNor.PM.UI.Logic;
using PrireNor.PM.UI.Simulation.RTD.View;
using PrireNor.PM.UI.Simulation.WhatIf.View;
using Prirenor.Injection.Factories;
using Prirenor.Injection.Registration;

namespace PrireNor.PM.UI
{
    /// <summary>
    /// The Modeler runtime application
    /// </summary>
    internal class ProcessModelerApplication : IApplication, IDisposable
    {
        /// <summary>
        /// The service locators.
        /// </summary>
        private readonly IProcessModelerServiceLocators _serviceLocators;

        /// <summary>
        /// The modeler runtime.
        /// </summary>
        private readonly IModelerRuntime _modelerRuntime;

        /// <summary>
        /// The simulation view factory.
        /// </summary>
        private readonly LazyObject<ISimulationViewFactory> _simulationViewFactory;
        /// <summary>
        /// Each factory is lazy, so its editor is built only when its property is first read.
        /// </summary>
        private readonly LazyObject<IWhatIfSimulationViewFactory> _whatIfSimulationViewFactory;       
        private readonly LazyObject<ICalendarsEditorViewFactory> _calendarsEditorViewFactory;
        private readonly LazyObject<IResourcesEditorViewFactory> _resourcesEditorViewFactory;
        private readonly LazyObject<IElementParametersEditorViewFactory> _elementParametersEditorViewFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessModelerApplication" /> class.
        /// </summary>
        /// <param name="serviceLocators">The service locators.</param>
        /// <param name="modelerRuntime">The modeler runtime.</param>
        /// <param name="simulationViewFactory">The simulation view factory.</param>
        /// <param name="whatIfSimulationViewFactory">The what if simulation view factory.</param>
        /// <param name="calendarsEditorViewFactory">The calendars editor view factory.</param>
        /// <param name="resourcesEditorViewFactory">The resources editor view factory.</param>
        /// <param name="elementParametersEditorViewFactory">The element parameters editor view factory.</param>
        public ProcessModelerApplication(
            IProcessModelerServiceLocators serviceLocators, 
            IModelerRuntime modelerRuntime,
            LazyObject<ISimulationViewFactory> simulationViewFactory,
            LazyObject<IWhatIfSimulationViewFactory> whatIfSimulationViewFactory,
            LazyObject<ICalendarsEditorViewFactory> calendarsEditorViewFactory,
            LazyObject<IResourcesEditorViewFactory> resourcesEditorViewFactory,
            LazyObject<IElementParametersEditorViewFactory> elementParametersEditorViewFactory
            )
        {
            this._serviceLocators = serviceLocators;
            // Services are registered as soon as the application is constructed, before any
            // factory is resolved. Dispose undoes this registration.
            this._serviceLocators.RegisterServices();
            this._modelerRuntime = modelerRuntime;
            this._simulationViewFactory = simulationViewFactory;
            this._whatIfSimulationViewFactory = whatIfSimulationViewFactory;
            this._calendarsEditorViewFactory = calendarsEditorViewFactory;
            this._resourcesEditorViewFactory = resourcesEditorViewFactory;
            this._elementParametersEditorViewFactory = elementParametersEditorViewFactory;
        }

        /// <summary>
        /// Gets the calendars editor view factory.
        /// </summary>
        public ICalendarsEditorViewFactory CalendarsEditorViewFactory
        {
            get
            {
                // The first read creates the factory; later reads return the same cached instance,
                // as for the other factory properties.
                return this._calendarsEditorViewFactory.Value;
            }
        }

        /// <summary>
        /// Gets the resources editor view factory.
        /// </summary>
        public IResourcesEditorViewFactory ResourcesEditorViewFactory
        {
            get 
            { 
                return this._resourcesEditorViewFactory.Value; 
            }
        }


        /// <summary>
        /// Gets the modeler runtime.
        /// </summary>
        public IModelerRuntime ModelerRuntime
        {
            get 
            { 
                return this._modelerRuntime;
            }
        }

        /// <summary>
        /// Gets the simulation view factory.
        /// </summary>
        public ISimulationViewFactory SimulationViewFactory
        {
            get 
            {
                return this._simulationViewFactory.Value; 
            }
        }

        /// <summary>
        /// Gets the what if simulation view factory.
        /// </summary>
        public IWhatIfSimulationViewFactory WhatIfSimulationViewFactory
        {
            get 
            {
                return this._whatIfSimulationViewFactory.Value;
            }
        }

        /// <summary>
        /// Gets the element parameters editor view factory.
        /// </summary>
        public IElementParametersEditorViewFactory ElementParametersEditorViewFactory
        {
            get 
            {
                return this._elementParametersEditorViewFactory.Value; 
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // Only the service registration is undone. The runtime and factories are not disposed
            // here, so whoever created them still owns them.
            this._serviceLocators.UnregisterServices();
        }
    }
}
